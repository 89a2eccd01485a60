namespace ObvaVex.Components.Services
{
    /// <summary>
    /// Settings of a dialog that explains a failure: its likely cause and what the user can do.
    /// </summary>
    public class DialogTroubleshootingSettings
    {
        /// <summary>
        /// Class constructor.
        /// </summary>
        /// <param name="suggestion">What the user can do; null when there is no suggestion.</param>
        public DialogTroubleshootingSettings(string cause, string suggestion)
        {
            Cause = cause;
            Suggestion = suggestion;
        }

        /// <summary>
        /// Gets the likely cause of the failure.
        /// </summary>
        public string Cause { get; }

        /// <summary>
        /// Gets what the user can do, or null.
        /// </summary>
        public string Suggestion { get; }
    }
}
