namespace ObvaVex.Commissioning.WebServices.Atvise.DataModels.Request
{
    /// <summary>
    /// The body of an "open document" request: a keyword of the documents index, or a path under the documents
    /// folder.
    /// </summary>
    public class OpenDocumentRequest
    {
        /// <summary>
        /// Gets or sets the keyword of the document; it takes precedence over the path.
        /// </summary>
        public string keyword { get; set; }

        /// <summary>
        /// Gets or sets the path of the document, relative to the documents folder.
        /// </summary>
        public string path { get; set; }
    }
}
