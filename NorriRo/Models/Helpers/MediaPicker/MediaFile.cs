/*
 * A file that the multi-photo picker returns: its path on the device and its kind.
 */
namespace NorriRo.Models.Helpers.MediaPicker
{
    public class MediaFile
    {
        public string Path { get; set; }
        public MediaFileType Type { get; set; }
    }
}
