using ObvaVex.Components.Entities;
using ObvaVex.Components.Services;

namespace ObvaVex.Commissioning.Mobile.UI.ViewModels
{
    /// <summary>
    /// Shows message async view model.
    /// </summary>
    public class ShowMessageAsyncViewModel : NotificableEntity
    {
        /// <summary>
        /// Dialog settings.
        /// </summary>
        private DialogMessageSettings DialogSettings { get; }

        /// <summary>
        /// Dialog title.
        /// </summary>
        public string Title => DialogSettings?.Title ?? string.Empty;

        /// <summary>
        /// Is dialog title visible?
        /// </summary>
        public bool IsTitleVisible => !string.IsNullOrWhiteSpace(Title);

        /// <summary>
        /// Dialog message.
        /// </summary>
        public string Message => DialogSettings?.Message ?? string.Empty;

        /// <summary>
        /// Is dialog message visible?
        /// </summary>
        public bool IsMessageVisible => !string.IsNullOrWhiteSpace(Message);

        /// <summary>
        /// Initializes a new shows message async dialog instance.
        /// </summary>
        public ShowMessageAsyncViewModel(DialogMessageSettings settings)
        {
            // With null settings both Title and Message become empty, so nothing visible is shown;
            // Title and Message are read fresh from the settings on each access.
            DialogSettings = settings;
        }
    }
}
