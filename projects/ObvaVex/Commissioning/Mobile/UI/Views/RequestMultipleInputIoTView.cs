using System.Collections.Generic;
using ObvaVex.Commissioning.Mobile.UI.ViewModels;
using Xamarin.Forms;

namespace ObvaVex.Commissioning.Mobile.UI.Views
{
    /// <summary>
    /// The entries' label and an entry per input: the positive button answers what was entered, the negative one nothing.
    /// </summary>
    public class RequestMultipleInputIoTView : DialogView<RequestMultipleInputIoTViewModel>
    {
        /// <inheritdoc />
        protected override void AddControls(RequestMultipleInputIoTViewModel viewModel, IList<View> children)
        {
            children.Add(new Label { Text = viewModel.Label });
            AddEntries(viewModel.Values, children);
            children.Add(Answer(viewModel.PositiveButtonText, () =>
            {
                viewModel.ResultList();
                viewModel.ManualResetEvent.Set();
            }));
            children.Add(Answer(viewModel.NegativeButtonText, () => viewModel.ManualResetEvent.Set()));
        }
    }
}
