namespace ObvaVex.Components.Services
{
    /// <summary>
    /// Settings of a dialog that asks for a whole number.
    /// </summary>
    public class DialogInputIntegerSettings : DialogSettings
    {
        /// <summary>
        /// Class constructor.
        /// </summary>
        public DialogInputIntegerSettings(string message, string title) : base(message, title)
        {
        }
    }
}
