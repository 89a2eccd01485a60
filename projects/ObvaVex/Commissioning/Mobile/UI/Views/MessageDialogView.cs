using System.Collections.Generic;
using ObvaVex.Commissioning.Mobile.UI.ViewModels;
using ObvaVex.Components.Services;
using Xamarin.Forms;

namespace ObvaVex.Commissioning.Mobile.UI.Views
{
    /// <summary>
    /// A message and its buttons: the first answers Ok (Yes), the second Cancel (No), or Custom for the caller's own.
    /// </summary>
    public class MessageDialogView : DialogView<MessageDialogViewModel>
    {
        /// <inheritdoc />
        protected override void AddControls(MessageDialogViewModel viewModel, IList<View> children)
        {
            var yesNo = viewModel.Buttons == DialogButton.YesNo;
            children.Add(Answer(viewModel.PositiveButtonText, () => viewModel.Answer(yesNo ? DialogResult.Yes : DialogResult.Ok)));
            if (viewModel.NegativeButtonText != null)
                children.Add(Answer(viewModel.NegativeButtonText, () => viewModel.Answer(yesNo ? DialogResult.No : viewModel.Buttons == DialogButton.OkCancel ? DialogResult.Cancel : DialogResult.Custom)));
        }
    }
}
