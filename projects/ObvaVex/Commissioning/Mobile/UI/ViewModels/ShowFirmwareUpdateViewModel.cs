using System.Collections.Generic;
using System.Threading;
using ObvaVex.Commissioning.Mobile.Resources;
using ObvaVex.Components.Entities;
using ObvaVex.Components.Services;

namespace ObvaVex.Commissioning.Mobile.UI.ViewModels
{
    /// <summary>
    /// Shows firmware update view model.
    /// </summary>
    public class ShowFirmwareUpdateViewModel : NotificableEntity
    {
        /// <summary>
        /// Dialog settings.
        /// </summary>
        public DialogFirmwareUpdateSettings DialogSettings { get; }

        /// <summary>
        /// Manual reset event.
        /// </summary>
        public ManualResetEvent ManualResetEvent { get; set; }

        /// <summary>
        /// Dialog title.
        /// </summary>
        public string Title => DialogSettings?.Title ?? string.Empty;

        /// <summary>
        /// Is dialog title visible?
        /// </summary>
        public bool IsTitleVisible =>!string.IsNullOrWhiteSpace(Title);
        
        /// <summary>
        /// Dialog message.
        /// </summary>
        public string Message => DialogSettings?.Message ?? string.Empty;

        /// <summary>
        /// Is dialog message visible?
        /// </summary>
        public bool IsMessageVisible => !string.IsNullOrWhiteSpace(Message);

        /// <summary>
        /// Release notes.
        /// </summary>
        public string ReleaseNotes => DialogSettings?.ReleaseNotes ?? string.Empty;

        /// <summary>
        /// Is release notes visible?
        /// </summary>
        public bool IsReleaseNotesVisible => !string.IsNullOrWhiteSpace(ReleaseNotes);

        /// <summary>
        /// The text for the release notes.
        /// </summary>
        public string ReleaseNotesTitle => RendarelStrings.ReleaseNotes + ":";

        /// <summary>
        /// The text for the Remind me later label.
        /// </summary>
        public string RemindMeLater => RendarelStrings.RemindMeLater.ToUpper();

        /// <summary>
        /// The text for the Update label.
        /// </summary>
        public string Update => RendarelStrings.Update.ToUpper();

        /// <summary>
        /// The text for the Cancel label.
        /// </summary>
        public string Cancel => RendarelStrings.Cancel.ToUpper();

        /// <summary>
        /// Subtitle1.
        /// </summary>
        public string Subtitle1 => RendarelStrings.Before;

        /// <summary>
        /// Subtitle2.
        /// </summary>
        public string Subtitle2 => RendarelStrings.After;

        /// <summary>
        /// Version Elements (before).
        /// </summary>
        public IEnumerable<string> Elements1 => DialogSettings?.VersionElementsBefore;

        /// <summary>
        /// Version Elements (after).
        /// </summary>
        public IEnumerable<string> Elements2 => DialogSettings?.VersionElementsAfter;

        /// <summary>
        /// Firmware update result.
        /// </summary>
        public DialogResult Result { get; set; }

        /// <summary>
        /// Update firmware?
        /// </summary>
        public bool IsChecked { get; set; }

        /// <summary>
        /// Initializes a new shows firmware update dialog instance.
        /// </summary>
        public ShowFirmwareUpdateViewModel(DialogFirmwareUpdateSettings settings, ManualResetEvent manualResetEvent)
        {
            // Null settings are tolerated by the text properties, which then show empty strings,
            // while Elements1 and Elements2 return null.
            DialogSettings = settings;
            // The caller waits on this event; it is released once Result and IsChecked have been
            // set by the view.
            ManualResetEvent = manualResetEvent;
        }
    }
}
