namespace ObvaVex.Commissioning.DataModels
{
    /// <summary>
    /// A manual of the product: a PDF, a folder of HTML pages, or a link.
    /// </summary>
    public class Manual
    {
        /// <summary>
        /// The kinds of manual.
        /// </summary>
        public enum ManualType
        {
            /// <summary>
            /// HTML pages: Name is the page to open and Path its folder.
            /// </summary>
            Folder,

            /// <summary>
            /// A PDF file at Path.
            /// </summary>
            Pdf,

            /// <summary>
            /// A link file at Path.
            /// </summary>
            Url,
        }

        /// <summary>
        /// Gets or sets the kind.
        /// </summary>
        public ManualType Type { get; set; }

        /// <summary>
        /// Gets or sets the name shown.
        /// </summary>
        public string Name { get; set; }

        /// <summary>
        /// Gets or sets where it is.
        /// </summary>
        public string Path { get; set; }
    }
}
