namespace ObvaVex.Components.Services
{
    /// <summary>
    /// Settings of a dialog that asks for a text.
    /// </summary>
    public class DialogInputSettings : DialogSettings
    {
        /// <summary>
        /// Class constructor.
        /// </summary>
        /// <param name="hint">The text shown in the empty entry.</param>
        public DialogInputSettings(string message, string title, DialogInputType inputType, string hint = null) : base(message, title)
        {
            InputType = inputType;
            Hint = hint;
        }

        /// <summary>
        /// Gets the kind of text asked for.
        /// </summary>
        public DialogInputType InputType { get; }

        /// <summary>
        /// Gets the text shown in the empty entry.
        /// </summary>
        public string Hint { get; }
    }
}
