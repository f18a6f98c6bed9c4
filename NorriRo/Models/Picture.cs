/*
 * Pairs raw image bytes with a text string, with no checks or defaults.
 */
using NorriRo.Interfaces;

namespace NorriRo.Models
{
    public class Picture
    {
        public byte[] ImageBytes { get; set; }
        public string Text { get; set; }
    }
}
