namespace ObvaVex.Components.Services
{
    /// <summary>
    /// One value offered by a select dialog.
    /// </summary>
    public class DialogSelectValue
    {
        /// <summary>
        /// Gets or sets the text shown, which is also the value chosen.
        /// </summary>
        public string Text { get; set; }

        /// <summary>
        /// Gets or sets whether the user can choose the value.
        /// </summary>
        public bool IsEnabled { get; set; } = true;
    }
}
