// Stand-in for the Telerik Documents fixed-document model: pages of a given size with images
// drawn on them, exported as a real PDF file through PdfSharpCore.
using System.Collections.Generic;
using System.IO;
using PdfSharpCore.Drawing;
using PdfSharpCore.Pdf;
using MigraDocCore.DocumentObjectModel.MigraDoc.DocumentObjectModel.Shapes;
using PdfSharpCore.Utils;
using SixLabors.ImageSharp.PixelFormats;
using Telerik.Documents.Primitives;
using Telerik.Windows.Documents.Fixed.Model;

namespace Telerik.Documents.Primitives
{
    public struct Size
    {
        public Size(double width, double height) { Width = width; Height = height; }
        public double Width { get; }
        public double Height { get; }
    }
}

namespace Telerik.Windows.Documents.Fixed.Model
{
    public class RadFixedPage
    {
        /// <summary>Letter size in device-independent pixels, the size a new page has.</summary>
        public Size Size { get; set; } = new Size(816, 1056);

        internal List<(byte[] Image, Size Size)> Images { get; } = new List<(byte[], Size)>();
    }

    public class RadFixedDocument
    {
        public List<RadFixedPage> Pages { get; } = new List<RadFixedPage>();
    }
}

namespace Telerik.Windows.Documents.Fixed.Model.Editing
{
    public class FixedContentEditor
    {
        readonly RadFixedPage page;

        public FixedContentEditor(RadFixedPage page) { this.page = page; }

        /// <summary>
        /// Every image lands at the page's top-left corner, as this editor keeps no position,
        /// unlike Telerik's FixedContentEditor, which draws at its current Position.
        /// </summary>
        public void DrawImage(Stream stream, Size size)
        {
            using (var copy = new MemoryStream())
            {
                stream.CopyTo(copy);
                page.Images.Add((copy.ToArray(), size));
            }
        }
    }
}

namespace Telerik.Windows.Documents.Fixed.FormatProviders.Pdf
{
    public class PdfFormatProvider
    {
        public void Export(RadFixedDocument document, Stream output)
        {
            if (ImageSource.ImageSourceImpl == null) ImageSource.ImageSourceImpl = new ImageSharpImageSource<Rgba32>();
            using (var pdf = new PdfDocument())
            {
                foreach (var fixedPage in document.Pages)
                {
                    var page = pdf.AddPage();
                    // Device-independent pixels (1/96 inch) become points (1/72 inch).
                    page.Width = XUnit.FromPoint(fixedPage.Size.Width * 72 / 96);
                    page.Height = XUnit.FromPoint(fixedPage.Size.Height * 72 / 96);
                    using (var graphics = XGraphics.FromPdfPage(page))
                        foreach (var (bytes, size) in fixedPage.Images)
                            using (var image = XImage.FromStream(() => new MemoryStream(bytes)))
                                graphics.DrawImage(image, 0, 0, size.Width * 72 / 96, size.Height * 72 / 96);
                }
                pdf.Save(output, false);
            }
        }
    }
}
