/*
 * Shows the view model's title and message as an information dialog with OK and Cancel when the
 * view appears, then runs the view model's confirm or cancel command based on the answer.
 */
using ObvaVex.Components.Services;
using ObvaVex.Components.ViewModels;
using ObvaVex.Utils;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace ObvaVex.Components.Views
{
    /// <summary>
    /// Represents a view for showing a message.
    /// </summary>
    public class TextMessageView : ObvaVex.Mobile.Views.BaseClasses.FakeNavigableView<TextMessageViewModel>
    {
        #region Attributes

        /// <summary>
        /// Resolved from the container once per instance, when the view is constructed.
        /// </summary>
        private readonly IDialogService DialogService = IoC.Instance.Resolve<IDialogService>();

        #endregion
        #region Constructors

        /// <summary>
        /// Class constructor.
        /// </summary>
        public TextMessageView()
        {
        }

        #endregion
        #region Methods

        protected override void OnAppear()
        {
            ObvaVex.Utils.TaskUtils.DoAction(() =>
            {
                BaseDialogViewModel dialogViewModel = ViewModel;
                // Only an Ok result confirms; any other result from ShowMessage falls through to
                // the cancel command.
                if (DialogService.ShowMessage(new DialogMessageSettings(
                    message: dialogViewModel.Message,
                    title: dialogViewModel.Title,
                    messageType: DialogMessageType.Information,
                    buttons: DialogButton.OkCancel)) == DialogResult.Ok)
                {
                    dialogViewModel.CmdConfirm?.Execute(null);
                    // Returning here stops the cancel command from also running after a confirm.
                    return;
                }
                dialogViewModel.CmdCancel?.Execute(null);
            }, nameof(OnAppear));
        }

        #endregion
    }
}
