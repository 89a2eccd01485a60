namespace ObvaVex.Components.Services
{
    /// <summary>
    /// Base class of the settings of a dialog.
    /// </summary>
    public abstract class DialogSettings
    {
        /// <summary>
        /// Class constructor.
        /// </summary>
        protected DialogSettings(string message, string title)
        {
            Message = message;
            Title = title;
        }

        /// <summary>
        /// Gets the text shown in the dialog.
        /// </summary>
        public string Message { get; }

        /// <summary>
        /// Gets the dialog's title.
        /// </summary>
        public string Title { get; }
    }
}
