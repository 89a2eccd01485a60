using System.Collections.Generic;
using ObvaVex.Components.Entities;

namespace ObvaVex.Components.Services
{
    /// <summary>
    /// A long operation as the user sees it: title, message, progress and cancel. Nested steps push their
    /// own message and progress and pop them when done.
    /// </summary>
    public class LoadingOperation : NotificableEntity
    {
        #region Attributes

        private readonly Stack<(string message, double progress, double total, bool cancelable, string progressFormat)> states = new Stack<(string, double, double, bool, string)>();
        private string message;
        private double progress;
        private double total;
        private bool cancelable;
        private bool isCanceled;
        private bool isCompleted;
        private bool hidden;
        private string progressFormat;

        #endregion
        #region Constructors

        /// <summary>
        /// Class constructor.
        /// </summary>
        /// <param name="bodyText">The message.</param>
        /// <param name="titleText">The title.</param>
        /// <param name="currentStep">The progress.</param>
        /// <param name="totalSteps">The progress total; a negative one shows no progress.</param>
        public LoadingOperation(string bodyText, string titleText, int currentStep = 0, int totalSteps = -1)
        {
            message = bodyText;
            Title = titleText;
            progress = currentStep;
            total = totalSteps;
        }

        #endregion
        #region Properties

        /// <summary>
        /// Gets the title.
        /// </summary>
        public string Title { get; }

        /// <summary>
        /// Gets or sets whether the progress is unknown, so none is shown.
        /// </summary>
        public bool Indeterminate { get; set; }

        /// <summary>
        /// Gets or sets the message.
        /// </summary>
        public string Message { get => message; set => SetProperty(ref message, value); }

        /// <summary>
        /// Gets the progress.
        /// </summary>
        public double Progress { get => progress; private set => SetProperty(ref progress, value); }

        /// <summary>
        /// Gets the progress total; negative when no progress is shown.
        /// </summary>
        public double Total { get => total; private set => SetProperty(ref total, value); }

        /// <summary>
        /// Gets or sets the format of the progress text, with {0} the progress and {1} the total.
        /// </summary>
        public string ProgressFormat { get => progressFormat; set => SetProperty(ref progressFormat, value); }

        /// <summary>
        /// Gets or sets whether the user may cancel.
        /// </summary>
        public bool Cancelable { get => cancelable; set => SetProperty(ref cancelable, value); }

        /// <summary>
        /// Gets or sets whether the operation was canceled.
        /// </summary>
        public bool IsCanceled { get => isCanceled; set => SetProperty(ref isCanceled, value); }

        /// <summary>
        /// Gets or sets whether the operation runs with no overlay shown, while its screen shows its own progress.
        /// </summary>
        public bool Hidden { get => hidden; set => SetProperty(ref hidden, value); }

        /// <summary>
        /// Gets or sets whether the operation has ended.
        /// </summary>
        public bool IsCompleted { get => isCompleted; set => SetProperty(ref isCompleted, value); }

        #endregion
        #region Methods

        /// <summary>
        /// Starts a nested step; null values keep the current ones.
        /// </summary>
        public void PushState(string message, double? progress, double? total, bool cancelable, string progressFormat)
        {
            states.Push((Message, Progress, Total, Cancelable, ProgressFormat));
            Message = message ?? Message;
            Progress = progress ?? Progress;
            Total = total ?? Total;
            Cancelable = cancelable;
            ProgressFormat = progressFormat ?? ProgressFormat;
        }

        /// <summary>
        /// Ends the current nested step, restoring what it replaced.
        /// </summary>
        public void PopState()
        {
            if (states.Count == 0)
                return;
            var state = states.Pop();
            Message = state.message;
            Progress = state.progress;
            Total = state.total;
            Cancelable = state.cancelable;
            ProgressFormat = state.progressFormat;
        }

        /// <summary>
        /// Sets the progress.
        /// </summary>
        public void UpdateProgress(double progress, double total)
        {
            Total = total;
            Progress = progress;
        }

        #endregion
    }
}
