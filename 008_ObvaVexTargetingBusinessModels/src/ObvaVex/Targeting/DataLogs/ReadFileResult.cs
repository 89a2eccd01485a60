namespace ObvaVex.Targeting.DataLogs
{
    /// <summary>
    /// A file read from the device.
    /// </summary>
    public class ReadFileResult
    {
        /// <summary>
        /// Gets or sets the file's name on the device.
        /// </summary>
        public string FileName { get; set; }

        /// <summary>
        /// Gets or sets the file's content as hex text: two hex digits a byte, white space ignored.
        /// </summary>
        public string Data { get; set; }
    }
}
