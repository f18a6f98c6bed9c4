/*
 * Holds a two-member enum; Image, being zero, is its default value.
 */
namespace NorriRo.Models.Helpers.MediaPicker
{
    public enum MediaFileType
    {
        Image,
        Video
    }
}
