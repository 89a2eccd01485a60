namespace ObvaVex.CloudServices
{
    /// <summary>
    /// The content manager's answer to an upload.
    /// </summary>
    public class ExtraUploadResponse
    {
        /// <summary>
        /// Gets or sets where the file was stored; blank when it was not.
        /// </summary>
        public string Success { get; set; }
    }
}
