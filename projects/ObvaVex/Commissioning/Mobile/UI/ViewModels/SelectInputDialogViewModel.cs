using System.Collections.Generic;
using System.Threading;
using ObvaVex.Commissioning.Mobile.Resources;
using ObvaVex.Components.Entities;
using ObvaVex.Components.Services;

namespace ObvaVex.Commissioning.Mobile.UI.ViewModels
{
    /// <summary>
    /// Select input dialog view model.
    /// </summary>
    public class SelectInputDialogViewModel : NotificableEntity
    {
        /// <summary>
        /// Dialog settings.
        /// </summary>
        private DialogInputSettings DialogSettings { get; }

        /// <summary>
        /// Manual reset event.
        /// </summary>
        public ManualResetEvent ManualResetEvent { get; set; }

        /// <summary>
        /// Dialog title.
        /// </summary>
        public string Title => !string.IsNullOrWhiteSpace(DialogSettings?.Title) ? DialogSettings.Title : DialogSettings?.Message ?? string.Empty;

        /// <summary>
        /// Is dialog title visible?
        /// </summary>
        public bool IsTitleVisible => !string.IsNullOrWhiteSpace(Title);
        
        /// <summary>
        /// Dialog message.
        /// </summary>
        public string Message => !string.IsNullOrWhiteSpace(DialogSettings?.Title) ? DialogSettings?.Message ?? string.Empty : string.Empty;

        /// <summary>
        /// Is dialog message visible?
        /// </summary>
        public bool IsMessageVisible => !string.IsNullOrWhiteSpace(Message);

        /// <summary>
        /// The text for the OK option.
        /// </summary>
        public string Ok => RendarelStrings.Ok;

        /// <summary>
        /// The text for the Cancel option.
        /// </summary>
        public string Cancel => RendarelStrings.Cancel;

        /// <summary>
        /// Are multiple selections allowed?
        /// </summary>
        public bool MultiSelect { get; set; }

        /// <summary>
        /// Values.
        /// </summary>
        public IList<string> Values => DialogSettings.Values ?? new List<string>();

        /// <summary>
        /// Custom values.
        /// </summary>
        public IList<DialogSelectValue> CustomValues => DialogSettings.CustomValues ?? new List<DialogSelectValue>();

        /// <summary>
        /// Are values visible?
        /// </summary>
        public bool AreValuesVisible => Values.Count > 0;

        /// <summary>
        /// Are custom values visible?
        /// </summary>
        public bool AreCustomValuesVisible => CustomValues.Count > 0;

        /// <summary>
        /// Is negative button visible?
        /// </summary>
        public bool IsNegativeButtonVisible => !string.IsNullOrWhiteSpace(NegativeButtonText);

        /// <summary>
        /// Dialog result.
        /// </summary>
        public string[] Result { get; set; }

        /// <summary>
        /// The text for the negative button. Default value is "Cancel".
        /// </summary>
        public string NegativeButtonText { get; set; } = RendarelStrings.Cancel;

        /// <summary>
        /// Initializes a new select input dialog instance.
        /// </summary>
        public SelectInputDialogViewModel(DialogInputSettings settings, ManualResetEvent manualResetEvent)
        {
            // Settings must not be null here, since MultiSelect is read from them below and Values
            // and CustomValues read them without a null check.
            DialogSettings = settings;
            ManualResetEvent = manualResetEvent;
            // Copied once, so later changes to the settings' MultiSelect do not reach the view;
            // this property can still be changed on its own.
            MultiSelect = settings.MultiSelect;
        }
    }
}
