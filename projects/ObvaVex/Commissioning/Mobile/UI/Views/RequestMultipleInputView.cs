using System.Collections.Generic;
using ObvaVex.Commissioning.Mobile.UI.ViewModels;
using Xamarin.Forms;

namespace ObvaVex.Commissioning.Mobile.UI.Views
{
    /// <summary>
    /// An entry per input: the positive button answers what was entered, the negative one nothing.
    /// </summary>
    public class RequestMultipleInputView : DialogView<RequestMultipleInputViewModel>
    {
        /// <inheritdoc />
        protected override void AddControls(RequestMultipleInputViewModel viewModel, IList<View> children)
        {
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
