namespace ObvaVex.Commissioning.DataModels
{
    /// <summary>
    /// An issue found while importing a configuration.
    /// </summary>
    public class Diagnostic
    {
        /// <summary>
        /// Gets or sets what the issue is.
        /// </summary>
        public string Description { get; set; }
    }
}
