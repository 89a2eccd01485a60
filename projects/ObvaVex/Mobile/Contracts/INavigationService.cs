using ObvaVex.Mobile.ViewModels.BaseClasses;

namespace ObvaVex.Mobile.Contracts
{
    /// <summary>
    /// Shows the screens and the dialogs, each in a page bound to its view model.
    /// </summary>
    public interface INavigationService
    {
        /// <summary>
        /// Shows a screen: modally, pushed over the current one, or as the new navigation root, as
        /// the view model asks. It may be called from any thread.
        /// </summary>
        void Show(BaseNavigableViewModel viewModel);

        /// <summary>
        /// Closes a screen.
        /// </summary>
        void Close(BaseNavigableViewModel viewModel);

        /// <summary>
        /// Shows a dialog modally, in a page bound to its view model.
        /// </summary>
        void ShowDialog(object viewModel);

        /// <summary>
        /// Closes a dialog.
        /// </summary>
        void CloseDialog(object viewModel);
    }
}
