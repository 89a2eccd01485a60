namespace ObvaVex.Targeting.Messages
{
    /// <summary>
    /// A text for the status bar.
    /// </summary>
    public class StatusMessage
    {
        /// <summary>
        /// Class constructor.
        /// </summary>
        public StatusMessage(string text, bool isError)
        {
            Text = text;
            IsError = isError;
        }

        /// <summary>
        /// Gets the message that clears the status bar.
        /// </summary>
        public static StatusMessage Empty { get; } = new StatusMessage(string.Empty, false);

        /// <summary>
        /// Gets the text.
        /// </summary>
        public string Text { get; }

        /// <summary>
        /// Gets whether the text tells of an error.
        /// </summary>
        public bool IsError { get; }
    }
}
