namespace ObvaVex.Targeting
{
    /// <summary>
    /// A file read from the controller.
    /// </summary>
    public class ReadFileResult
    {
        /// <summary>
        /// Gets or sets the name of the file.
        /// </summary>
        public string FileName { get; set; }

        /// <summary>
        /// Gets or sets the content, as text.
        /// </summary>
        public string Data { get; set; }
    }
}
