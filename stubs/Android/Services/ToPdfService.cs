// Stand-in for the phone's HTML printing: the HTML's text, without its layout, is laid out on PDF pages.
using System;
using System.IO;
using System.Net;
using System.Text.RegularExpressions;
using System.Threading.Tasks;
using ObvaVex.Commissioning.Mobile.Services.Contracts;
using PdfSharpCore.Drawing;
using PdfSharpCore.Pdf;

namespace ObvaVex.Commissioning.Mobile.Droid.Services
{
    /// <summary>
    /// Prints the text of HTML documents to PDF files.
    /// </summary>
    public class ToPdfService : IToPdfService
    {
        /// <inheritdoc />
        public Task<string> ToPdfAsync(string html, string path, PageSize size, PageMargin margin) => Task.Run(() =>
        {
            try
            {
                string text = Regex.Replace(html, @"<(head|style|script)\b.*?</\1>", string.Empty, RegexOptions.Singleline | RegexOptions.IgnoreCase);
                text = Regex.Replace(Regex.Replace(text, @"\s+", " "), @"<(br|/?(p|div|h\d|tr|li|table|thead|tbody))\b[^>]*>", "\n", RegexOptions.IgnoreCase);
                text = WebUtility.HtmlDecode(Regex.Replace(text, "<[^>]*>", string.Empty));

                var document = new PdfDocument();
                var font = new XFont("DejaVu Sans", 10);
                double width = XUnit.FromMillimeter(size.Width - margin.Left - margin.Right), bottom = XUnit.FromMillimeter(size.Height - margin.Bottom), y = bottom;
                XGraphics graphics = null, measure = XGraphics.CreateMeasureContext(new XSize(width, bottom), XGraphicsUnit.Point, XPageDirection.Downwards);
                void Write(string line)
                {
                    if (y + font.GetHeight() > bottom)
                    {
                        PdfPage page = document.AddPage();
                        page.Width = XUnit.FromMillimeter(size.Width);
                        page.Height = XUnit.FromMillimeter(size.Height);
                        graphics?.Dispose();
                        graphics = XGraphics.FromPdfPage(page);
                        y = XUnit.FromMillimeter(margin.Top);
                    }
                    graphics.DrawString(line, font, XBrushes.Black, XUnit.FromMillimeter(margin.Left), y, XStringFormats.TopLeft);
                    y += font.GetHeight();
                }
                foreach (string paragraph in text.Split('\n'))
                {
                    string line = null;
                    foreach (string word in paragraph.Split(' ', StringSplitOptions.RemoveEmptyEntries))
                    {
                        if (line != null && measure.MeasureString(line + " " + word, font).Width > width)
                        {
                            Write(line);
                            line = null;
                        }
                        line = line == null ? word : line + " " + word;
                    }
                    if (line != null)
                        Write(line);
                }
                graphics?.Dispose();
                Directory.CreateDirectory(Path.GetDirectoryName(path));
                document.Save(path);
                return path;
            }
            catch
            {
                return null;
            }
        });
    }
}
