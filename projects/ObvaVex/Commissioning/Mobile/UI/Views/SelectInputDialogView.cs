/*
 * Fills a dialog with the selectable values and the two answers. The calling thread waits on the
 * view model's reset event, so each answer must set it; OK must store its result before doing so.
 */
using System.Collections.Generic;
using System.Linq;
using ObvaVex.Commissioning.Mobile.UI.ViewModels;
using Xamarin.Forms;

namespace ObvaVex.Commissioning.Mobile.UI.Views
{
    /// <summary>
    /// A choice among values, one or several: OK answers the values chosen, Cancel answers none (null).
    /// </summary>
    public class SelectInputDialogView : DialogView<SelectInputDialogViewModel>
    {
        /// <inheritdoc />
        protected override void AddControls(SelectInputDialogViewModel viewModel, IList<View> children)
        {
            // Enabled custom values follow the fixed ones; disabled custom values are not offered
            // at all.
            var values = new CollectionView { ItemsSource = viewModel.Values.Concat(viewModel.CustomValues.Where(v => v.IsEnabled).Select(v => v.Text)).ToList(), SelectionMode = viewModel.MultiSelect ? SelectionMode.Multiple : SelectionMode.Single };
            children.Add(values);
            children.Add(Answer(viewModel.Ok, () =>
            {
                // In single mode the one selection is wrapped in an array. OfType<string> drops a
                // null, so pressing OK with nothing chosen answers an empty array, not null.
                viewModel.Result = (viewModel.MultiSelect ? values.SelectedItems : new[] { values.SelectedItem }).OfType<string>().ToArray();
                viewModel.ManualResetEvent.Set();
            }));
            // Cancel leaves Result untouched and only releases the waiting thread.
            children.Add(Answer(viewModel.NegativeButtonText, () => viewModel.ManualResetEvent.Set()));
        }
    }
}
