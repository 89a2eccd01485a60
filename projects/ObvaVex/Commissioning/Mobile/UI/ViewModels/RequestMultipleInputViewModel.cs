using System.Collections.Generic;
using System.Threading;
using ObvaVex.Commissioning.Mobile.Resources;
using ObvaVex.Components.Entities;
using ObvaVex.Components.Services;

namespace ObvaVex.Commissioning.Mobile.UI.ViewModels
{
    /// <summary>
    /// Multiple input dialog view model.
    /// </summary>
    public class RequestMultipleInputViewModel : NotificableEntity
    {
        /// <summary>
        /// Manual reset event.
        /// </summary>
        public ManualResetEvent ManualResetEvent { get; set; }

        /// <summary>
        /// Cancellation token.
        /// </summary>
        public CancellationToken? Token { get; set; }

        /// <summary>
        /// Dialog title.
        /// </summary>
        public string Title { get; set; }

        /// <summary>
        /// Is dialog title visible?
        /// </summary>
        public bool IsTitleVisible => !string.IsNullOrWhiteSpace(Title);
        
        /// <summary>
        /// Dialog message.
        /// </summary>
        public string Message { get; set; }

        /// <summary>
        /// Is dialog message visible?
        /// </summary>
        public bool IsMessageVisible => !string.IsNullOrWhiteSpace(Message);

        /// <summary>
        /// List of multiple entries values.
        /// </summary>
        private List<EntryInputData> values;

        /// <summary>
        /// List of multiple entries values.
        /// </summary>
        public List<EntryInputData> Values
        {
            // Returns a new empty list when none was set; additions to that list are not kept.
            get { return values ?? new List<EntryInputData>(); }
            // Replacing the list notifies bindings so the entry views are rebuilt.
            set { SetProperty(ref values, value); }
        }

        /// <summary>
        /// List of the results strings for the dialog result.
        /// </summary>
        public List<string> Result { get; set; }

        /// <summary>
        /// Is positive button visible?
        /// </summary>
        public bool IsPositiveButtonVisible => !string.IsNullOrWhiteSpace(PositiveButtonText);

        /// <summary>
        /// Is negative button visible?
        /// </summary>
        public bool IsNegativeButtonVisible => !string.IsNullOrWhiteSpace(NegativeButtonText);

        /// <summary>
        /// The text for the positive button. Default value is "Ok".
        /// </summary>
        public string PositiveButtonText { get; set; } = RendarelStrings.Ok;

        /// <summary>
        /// The text for the negative button. Default value is "Cancel".
        /// </summary>
        public string NegativeButtonText { get; set; } = RendarelStrings.Cancel;

        /// <summary>
        /// Initializes a new multiple input dialog instance.
        /// </summary>
        public RequestMultipleInputViewModel(string message, string title, List<EntryInputData> entryInputDatas, ManualResetEvent manualResetEvent)
        {
            // Result stays empty until ResultList runs after the dialog closes.
            Result = new List<string>();
            Title = title;
            Message = message;
            // A null list is stored as is and reads back as empty.
            Values = entryInputDatas;
            ManualResetEvent = manualResetEvent;
        }

        /// <summary>
        /// ResultList() is for the list for the dialog result.
        /// </summary>
        public void ResultList()
        {
            // Results follow the order of Values, one string per entry.
            foreach(EntryInputData x in Values)
            {
                // DefaultValue holds the entry's answer; repeated calls append duplicates.
                Result.Add(x.DefaultValue);
            }
        }
    }
}
