using System.Collections.Generic;

namespace ObvaVex.Components.Services
{
    /// <summary>
    /// Settings of a dialog that asks for a text, or for a choice among values.
    /// </summary>
    public class DialogInputSettings : DialogSettings
    {
        #region Constructors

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
        /// Class constructor for a choice among texts.
        /// </summary>
        /// <param name="multiSelect">True to let the user choose several values.</param>
        public DialogInputSettings(string message, string title, List<string> values, bool multiSelect = false) : base(message, title)
        {
            Values = values;
            MultiSelect = multiSelect;
        }

        /// <summary>
        /// Class constructor for a choice among values some of which may be disabled.
        /// </summary>
        /// <param name="multiSelect">True to let the user choose several values.</param>
        public DialogInputSettings(string message, string title, List<DialogSelectValue> customValues, bool multiSelect = false) : base(message, title)
        {
            CustomValues = customValues;
            MultiSelect = multiSelect;
        }

        #endregion
        #region Properties

        /// <summary>
        /// Gets the kind of text asked for.
        /// </summary>
        public DialogInputType InputType { get; }

        /// <summary>
        /// Gets the text shown in the empty entry.
        /// </summary>
        public string Hint { get; }

        /// <summary>
        /// Gets or sets the text proposed to the user.
        /// </summary>
        public string DefaultValue { get; set; }

        /// <summary>
        /// Gets or sets whether the proposed text starts selected, so typing replaces it.
        /// </summary>
        public bool IsTextSelected { get; set; }

        /// <summary>
        /// Gets the texts to choose among; null for a text input.
        /// </summary>
        public IList<string> Values { get; }

        /// <summary>
        /// Gets the values to choose among; null for a text input.
        /// </summary>
        public IList<DialogSelectValue> CustomValues { get; }

        /// <summary>
        /// Gets whether the user can choose several values.
        /// </summary>
        public bool MultiSelect { get; }

        #endregion
    }
}
