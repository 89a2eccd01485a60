namespace ObvaVex.Components.Services
{
    /// <summary>
    /// The kind of a message, which sets its icon.
    /// </summary>
    public enum DialogMessageType
    {
        Information,
        Warning,
        Exclamation,
        Question,
        Error,
        Alert,
        Debug,
        /// <summary>
        /// Another spelling of <see cref="Information"/>.
        /// </summary>
        Info = Information,
    }
}
