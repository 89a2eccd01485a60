namespace ObvaVex.Components.Services
{
    /// <summary>
    /// The answer to a dialog.
    /// </summary>
    public enum DialogResult
    {
        /// <summary>
        /// Not answered yet.
        /// </summary>
        None,
        Ok,
        Cancel,
        Yes,
        No,
        /// <summary>
        /// One of the caller's further buttons.
        /// </summary>
        Custom,
        /// <summary>
        /// Another spelling of <see cref="Ok"/>.
        /// </summary>
        OK = Ok,
    }
}
