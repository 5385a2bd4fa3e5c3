// Stands for SelectPdf's HtmlToPdf (not served by any registry): hands the HTML to Debian's wkhtmltopdf,
// with a <base> element for the base URL, and returns the PDF it writes.
using System;
using System.Diagnostics;
using System.IO;
using System.Text;

namespace SelectPdf
{
    public enum HtmlToPdfCssMediaType { Screen, Print }

    public enum PdfPageSize { A4 }

    // wkhtmltopdf shrinks a page that is too wide to fit the page width by itself.
    public enum HtmlToPdfPageFitMode { AutoFit }

    public class HtmlToPdfOptions
    {
        public HtmlToPdfCssMediaType CssMediaType { get; set; }
        public PdfPageSize PdfPageSize { get; set; }
        public int MarginTop { get; set; }
        public int MarginBottom { get; set; }
        public int MarginLeft { get; set; }
        public int MarginRight { get; set; }
        public HtmlToPdfPageFitMode AutoFitWidth { get; set; }
    }

    public class HtmlToPdf
    {
        public HtmlToPdfOptions Options { get; } = new HtmlToPdfOptions();

        public PdfDocument ConvertHtmlString(string htmlString, string baseUrl)
        {
            var html = Path.GetTempFileName() + ".html";
            var pdf = Path.ChangeExtension(html, ".pdf");
            try
            {
                var baseTag = $"<base href=\"{System.Net.WebUtility.HtmlEncode(baseUrl)}\">";
                var head = htmlString.IndexOf("<head>", StringComparison.OrdinalIgnoreCase);
                File.WriteAllText(html, head < 0 ? baseTag + htmlString : htmlString.Insert(head + 6, baseTag), Encoding.UTF8);
                var o = Options;
                var args = $"-q --encoding utf-8 -s {o.PdfPageSize} -T {o.MarginTop}pt -B {o.MarginBottom}pt -L {o.MarginLeft}pt -R {o.MarginRight}pt"
                    + (o.CssMediaType == HtmlToPdfCssMediaType.Print ? " --print-media-type" : "") + $" \"{html}\" \"{pdf}\"";
                var start = new ProcessStartInfo("wkhtmltopdf", args) { UseShellExecute = false, RedirectStandardError = true };
                using (var process = Process.Start(start))
                {
                    var error = process.StandardError.ReadToEnd();
                    process.WaitForExit();
                    if (!File.Exists(pdf)) throw new InvalidOperationException("wkhtmltopdf: " + error);
                }
                return new PdfDocument(File.ReadAllBytes(pdf));
            }
            finally
            {
                File.Delete(html);
                File.Delete(pdf);
                File.Delete(Path.ChangeExtension(html, null));
            }
        }
    }

    public class PdfDocument
    {
        readonly byte[] _data;

        public PdfDocument(byte[] data) { _data = data; }

        public byte[] Save() => _data;
    }
}
