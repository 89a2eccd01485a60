using System.Threading.Tasks;

namespace ObvaVex.Commissioning.Mobile.Services.Contracts
{
    /// <summary>
    /// Prints HTML to a PDF file with the phone's printing.
    /// </summary>
    public interface IToPdfService
    {
        /// <summary>
        /// Prints an HTML document to a PDF file.
        /// </summary>
        /// <param name="path">The path of the PDF file to write.</param>
        /// <returns>The path of the PDF written, or null when printing failed.</returns>
        Task<string> ToPdfAsync(string html, string path, PageSize size, PageMargin margin);
    }
}
