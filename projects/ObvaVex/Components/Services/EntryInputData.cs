namespace ObvaVex.Components.Services
{
    /// <summary>
    /// One entry of an input dialog; the user's answer replaces its default value.
    /// </summary>
    public class EntryInputData
    {
        /// <summary>
        /// Class constructor.
        /// </summary>
        /// <param name="placeholder">The text shown while the entry is empty.</param>
        public EntryInputData(string defaultValue = null, string placeholder = null, DialogInputType inputType = DialogInputType.Text)
        {
            DefaultValue = defaultValue;
            Placeholder = placeholder;
            InputType = inputType;
        }

        /// <summary>
        /// Gets or sets the text of the entry: the value proposed, then the user's answer.
        /// </summary>
        public string DefaultValue { get; set; }

        /// <summary>
        /// Gets the text shown while the entry is empty.
        /// </summary>
        public string Placeholder { get; }

        /// <summary>
        /// Gets the kind of text asked for.
        /// </summary>
        public DialogInputType InputType { get; }

        /// <summary>
        /// Gets or sets whether the proposed text starts selected, so typing replaces it.
        /// </summary>
        public bool IsTextSelected { get; set; }
    }
}
