using System;
using System.Collections.Generic;
using System.IO;
using System.Threading;
using System.Threading.Tasks;
using ObvaVex.Commissioning.Mobile.Services.Contracts;
using ObvaVex.Commissioning.Mobile.UI.ViewModels;
using ObvaVex.Components.Services;
using ObvaVex.Mobile.Contracts;

namespace ObvaVex.Commissioning.Mobile.Services
{
    /// <summary>
    /// Shows the dialogs as modal pages bound to their view models; each call but the non-modal and
    /// the timed ones blocks its caller, never the user-interface thread, until the page sets the answer.
    /// </summary>
    public class MobileDialogService : IDialogService, IMobileDialogService
    {
        #region Properties

        private static INavigationService Navigation => IoC.Instance.Resolve<INavigationService>();

        #endregion
        #region Methods

        /// <inheritdoc />
        public DialogResult ShowMessage(DialogMessageSettings settings)
        {
            var viewModel = new MessageDialogViewModel(settings, new ManualResetEvent(false));
            Wait(viewModel, viewModel.ManualResetEvent);
            // The button's action runs once the dialog is closed, so it may show a dialog of its own.
            viewModel.ResultAction?.Invoke();
            return viewModel.Result;
        }

        /// <inheritdoc />
        public IDialog NonModalShowMessage(DialogMessageSettings settings)
        {
            var viewModel = new MessageDialogViewModel(settings, new ManualResetEvent(false));
            Navigation.ShowDialog(viewModel);
            return viewModel;
        }

        /// <inheritdoc />
        public async Task ShowMessageAsync(DialogMessageSettings settings, int milliseconds)
        {
            var viewModel = new ShowMessageAsyncViewModel(settings);
            Navigation.ShowDialog(viewModel);
            await Task.Delay(milliseconds);
            Navigation.CloseDialog(viewModel);
        }

        /// <inheritdoc />
        public DialogResult ShowTroubleshootingMessage(DialogTroubleshootingSettings settings)
        {
            var message = string.IsNullOrWhiteSpace(settings.Suggestion) ? settings.Cause : settings.Cause + Environment.NewLine + Environment.NewLine + settings.Suggestion;
            return ShowMessage(new DialogMessageSettings(message, null, DialogMessageType.Information));
        }

        /// <inheritdoc />
        public string[] SelectInput(DialogInputSettings settings)
        {
            var viewModel = new SelectInputDialogViewModel(settings, new ManualResetEvent(false));
            Wait(viewModel, viewModel.ManualResetEvent);
            return viewModel.Result;
        }

        /// <inheritdoc />
        public string RequestInput(DialogInputSettings settings)
        {
            var entry = new EntryInputData(settings.DefaultValue, settings.Hint, settings.InputType) { IsTextSelected = settings.IsTextSelected };
            var viewModel = new RequestMultipleInputViewModel(settings.Message, settings.Title, new List<EntryInputData> { entry }, new ManualResetEvent(false));
            Wait(viewModel, viewModel.ManualResetEvent);
            // The page fills the result only when the user confirms; an entry left empty answers an empty text.
            return viewModel.Result.Count > 0 ? viewModel.Result[0] ?? string.Empty : null;
        }

        /// <summary>
        /// Asks for several texts in the IoT dialog, as the remote plants sign-in does; null when the user cancels.
        /// </summary>
        /// <param name="entries">The texts asked for, each with the value proposed.</param>
        /// <returns>The texts entered, in the entries' order.</returns>
        public string[] RequestMultipleInputIoT(string title, List<EntryInputData> entries)
        {
            var viewModel = new RequestMultipleInputIoTViewModel(null, title, null, null, entries, new ManualResetEvent(false));
            Wait(viewModel, viewModel.ManualResetEvent);
            return viewModel.Result.Count > 0 ? viewModel.Result.ToArray() : null;
        }

        /// <inheritdoc />
        public int? RequestInteger(DialogInputIntegerSettings settings)
        {
            var text = RequestInput(new DialogInputSettings(settings.Message, settings.Title, DialogInputType.Text));
            return int.TryParse(text, out var value) ? value : (int?)null;
        }

        /// <inheritdoc />
        /// <remarks>A phone has no save dialog: the user names the file, which goes in the app's data folder.</remarks>
        public string SaveFile(DialogFileSettings settings)
        {
            var name = RequestInput(new DialogInputSettings(settings.Message, settings.Title, DialogInputType.Text));
            return string.IsNullOrWhiteSpace(name) ? null : Path.Combine(IoC.Instance.Resolve<IPlatformService>().ApplicationDataDirectory, Path.GetFileName(name));
        }

        /// <inheritdoc />
        public string BrowseFile(DialogFileSettings settings)
        {
            return IoC.Instance.Resolve<IFilePickerService>()?.PickFile(settings.Title, null, null);
        }

        /// <inheritdoc />
        public void SaveFile(string[] files)
        {
            IoC.Instance.Resolve<IShareService>()?.Share(files);
        }

        /// <inheritdoc />
        public BrowsedFile BrowseFile(string title, string path, string filter, out string selected)
        {
            selected = IoC.Instance.Resolve<IFilePickerService>()?.PickFile(title, path, filter);
            return selected == null ? null : new BrowsedFile(selected);
        }

        /// <summary>
        /// Shows a dialog and waits until its page answers, then closes it.
        /// </summary>
        private static void Wait(object viewModel, ManualResetEvent answered)
        {
            Navigation.ShowDialog(viewModel);
            answered.WaitOne();
            Navigation.CloseDialog(viewModel);
        }

        #endregion
    }
}
