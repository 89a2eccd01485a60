/*
 * Shows the offer's texts as three labels and adds one button per answer. Each button stores its
 * DialogResult in the view model and then sets the reset event. That releases the thread waiting
 * in the popup service, which then reads Result.
 */
using System;
using System.Collections.Generic;
using ObvaVex.Commissioning.Mobile.UI.ViewModels;
using ObvaVex.Components.Services;
using Xamarin.Forms;

namespace ObvaVex.Commissioning.Mobile.UI.Views
{
    /// <summary>
    /// The firmware update offer: the versions before and after, the release notes, and the choices
    /// Update (Custom), Remind me later (No) and Cancel.
    /// </summary>
    public class ShowFirmwareUpdateView : DialogView<ShowFirmwareUpdateViewModel>
    {
        /// <inheritdoc />
        protected override void AddControls(ShowFirmwareUpdateViewModel viewModel, IList<View> children)
        {
            // Each subtitle is followed by its elements, one per line.
            children.Add(new Label { Text = viewModel.Subtitle1 + Environment.NewLine + string.Join(Environment.NewLine, viewModel.Elements1) });
            children.Add(new Label { Text = viewModel.Subtitle2 + Environment.NewLine + string.Join(Environment.NewLine, viewModel.Elements2) });
            children.Add(new Label { Text = viewModel.ReleaseNotesTitle + Environment.NewLine + viewModel.ReleaseNotes });
            // Result must be set before Set, because the waiting thread reads Result as soon as it
            // wakes.
            Button Choice(string text, DialogResult result) => Answer(text, () =>
            {
                viewModel.Result = result;
                viewModel.ManualResetEvent.Set();
            });
            // Update answers Custom, so callers test for Custom, not Yes, to tell that the update
            // was accepted.
            children.Add(Choice(viewModel.Update, DialogResult.Custom));
            children.Add(Choice(viewModel.RemindMeLater, DialogResult.No));
            children.Add(Choice(viewModel.Cancel, DialogResult.Cancel));
        }
    }
}
