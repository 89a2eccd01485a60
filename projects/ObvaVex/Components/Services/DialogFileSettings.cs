namespace ObvaVex.Components.Services
{
    /// <summary>
    /// Settings of a dialog that asks for a file.
    /// </summary>
    public class DialogFileSettings : DialogSettings
    {
        /// <summary>
        /// Class constructor.
        /// </summary>
        public DialogFileSettings(string message, string title) : base(message, title)
        {
        }
    }
}
