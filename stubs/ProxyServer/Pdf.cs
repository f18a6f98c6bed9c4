// Stand-in of the health plan's SOAP proxy server, for running and testing the app on this machine.
// Writes a minimal one-page PDF 1.4 (Helvetica, WinAnsi text) with a title and lines of text; the
// xref table holds the byte offset of each object.
using System.Text;

static class Pdf
{
    public static byte[] Page(string title, IEnumerable<string> lines)
    {
        var text = new StringBuilder($"BT /F1 16 Tf 60 740 Td ({Escape(title)}) Tj /F1 10 Tf 0 -12 Td");
        foreach (var line in lines) text.Append($" 0 -16 Td ({Escape(line)}) Tj");
        text.Append(" ET");
        var content = text.ToString();

        string[] objects =
        {
            "<< /Type /Catalog /Pages 2 0 R >>",
            "<< /Type /Pages /Kids [3 0 R] /Count 1 >>",
            "<< /Type /Page /Parent 2 0 R /MediaBox [0 0 612 792] /Resources << /Font << /F1 4 0 R >> >> /Contents 5 0 R >>",
            "<< /Type /Font /Subtype /Type1 /BaseFont /Helvetica /Encoding /WinAnsiEncoding >>",
            $"<< /Length {Encoding.Latin1.GetByteCount(content)} >>\nstream\n{content}\nendstream"
        };

        var pdf = new StringBuilder("%PDF-1.4\n");
        var offsets = new List<int>();
        for (int i = 0; i < objects.Length; i++)
        {
            offsets.Add(Encoding.Latin1.GetByteCount(pdf.ToString()));
            pdf.Append($"{i + 1} 0 obj\n{objects[i]}\nendobj\n");
        }
        var xref = Encoding.Latin1.GetByteCount(pdf.ToString());
        pdf.Append($"xref\n0 {objects.Length + 1}\n0000000000 65535 f \n");
        foreach (var offset in offsets) pdf.Append($"{offset:D10} 00000 n \n");
        pdf.Append($"trailer\n<< /Size {objects.Length + 1} /Root 1 0 R >>\nstartxref\n{xref}\n%%EOF\n");
        return Encoding.Latin1.GetBytes(pdf.ToString());
    }

    // Backslash and parentheses are escaped; characters outside Latin-1 become '?'.
    static string Escape(string s) =>
        new string((s ?? "").Select(c => c > 255 ? '?' : c).ToArray()).Replace("\\", "\\\\").Replace("(", "\\(").Replace(")", "\\)");
}
