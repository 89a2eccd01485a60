using System.Collections.Generic;
using System.Threading;
using ObvaVex.Commissioning.Mobile.Resources;
using ObvaVex.Components.Entities;
using ObvaVex.Components.Services;

namespace ObvaVex.Commissioning.Mobile.UI.ViewModels
{
    /// <summary>
    /// IoT multiple input request view model.
    /// </summary>
    public class RequestMultipleInputIoTViewModel : NotificableEntity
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
        /// Entries label.
        /// </summary>
        public string Label { get; set; }

        /// <summary>
        /// Is entries label visible?
        /// </summary>
        public bool IsLabelVisible => !string.IsNullOrWhiteSpace(Label);

        /// <summary>
        /// Source of entries
        /// </summary>
        public string Source { get; set; }

        /// <summary>
        /// Is source visible?
        /// </summary>
        public bool IsSourceVisible => !string.IsNullOrWhiteSpace(Source);

        /// <summary>
        /// List of multiple entries values.
        /// </summary>
        private List<EntryInputData> values;

        /// <summary>
        /// List of multiple entries values.
        /// </summary>
        public List<EntryInputData> Values
        {
            // A null list reads as a fresh empty list on every get, so items added to it are lost;
            // assign a list through the setter to keep entries.
            get { return values ?? new List<EntryInputData>(); }
            // SetProperty raises change notification so bound entry views refresh when the list is
            // replaced.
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
        /// Initializes a new IoT multiple input request instance.
        /// </summary>
        public RequestMultipleInputIoTViewModel(string message, string title, string label, string sourceIcon, List<EntryInputData> entryInputDatas, ManualResetEvent manualResetEvent)
        {
            // Result starts empty and is only filled by ResultList, so reading it before that call
            // yields no values.
            Result = new List<string>();
            Title = title;
            Message = message;
            Label = label;
            Source = sourceIcon;
            // Going through the setter means a null argument is stored as null, and readers then
            // see an empty list instead.
            Values = entryInputDatas;
            // The same event is kept so the code that opened the dialog can be released once a
            // result is ready.
            ManualResetEvent = manualResetEvent;
        }

        /// <summary>
        /// ResultList() is for the list for the dialog result.
        /// </summary>
        public void ResultList()
        {
            // One result per entry, in entry order, so Result[i] matches Values[i].
            foreach(EntryInputData x in Values)
            {
                // Each entry's DefaultValue is taken as its answer; calling this twice appends the
                // values a second time.
                Result.Add(x.DefaultValue);
            }
        }
    }
}
