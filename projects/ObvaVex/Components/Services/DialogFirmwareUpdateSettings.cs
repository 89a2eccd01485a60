using System.Collections.Generic;

namespace ObvaVex.Components.Services
{
    /// <summary>
    /// Settings of the dialog that offers a firmware update: the versions before and after, and the
    /// release notes.
    /// </summary>
    public class DialogFirmwareUpdateSettings : DialogSettings
    {
        /// <summary>
        /// Class constructor.
        /// </summary>
        /// <param name="question">The question the user answers.</param>
        /// <param name="versionElementsBefore">The versions on the device.</param>
        /// <param name="versionElementsAfter">The versions after the update.</param>
        public DialogFirmwareUpdateSettings(string message, string title, string question, IEnumerable<string> versionElementsBefore, IEnumerable<string> versionElementsAfter, string releaseNotes)
            : base(message, title)
        {
            Question = question;
            VersionElementsBefore = versionElementsBefore;
            VersionElementsAfter = versionElementsAfter;
            ReleaseNotes = releaseNotes;
        }

        /// <summary>
        /// Gets the question the user answers.
        /// </summary>
        public string Question { get; }

        /// <summary>
        /// Gets the versions on the device.
        /// </summary>
        public IEnumerable<string> VersionElementsBefore { get; }

        /// <summary>
        /// Gets the versions after the update.
        /// </summary>
        public IEnumerable<string> VersionElementsAfter { get; }

        /// <summary>
        /// Gets the release notes.
        /// </summary>
        public string ReleaseNotes { get; }
    }
}
