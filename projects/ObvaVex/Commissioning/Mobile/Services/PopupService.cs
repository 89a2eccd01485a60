/*
 * Wraps the app's dialogs as tasks. Each popup that waits for an answer from the dialog service
 * runs under Task.Run, so callers await it instead of blocking. The answer is then mapped to the
 * type the caller expects: a bool, a nullable tuple or a dictionary. Parameter editing chains
 * input, validation and an optional callback. The firmware offer instead shows its own view model
 * and waits on that model's reset event until the view sets it.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using ObvaVex.Commissioning.BusinessModels;
using ObvaVex.Commissioning.Mobile.Resources;
using ObvaVex.Commissioning.Mobile.Services.Contracts;
using ObvaVex.Commissioning.Mobile.UI.ViewModels;
using ObvaVex.Commissioning.Mobile.Utils;
using ObvaVex.Commissioning.Mobile.ViewModels.DataModel;
using ObvaVex.Components.Services;
using ObvaVex.Mobile.Contracts;

namespace ObvaVex.Commissioning.Mobile.Services
{
    /// <summary>
    /// The app's popups, shown through the dialog service off the user-interface thread.
    /// </summary>
    public class PopupService : IPopupService
    {
        /// <summary>
        /// Resolved on every access rather than cached, so whatever implementation is registered at
        /// call time answers.
        /// </summary>
        private static IDialogService Dialogs => IoC.Instance.Resolve<IDialogService>();

        /// <inheritdoc />
        public Task ShowAlarm(AlarmInfoModel alarm) => ShowMessage(new DialogMessageSettings(alarm.Description, alarm.Name, DialogMessageType.Alert));

        /// <inheritdoc />
        public Task EditParam(Parameter parameter, Func<Task> onWritten) => Task.Run(async () =>
        {
            // The current value is the default and comes preselected. A null answer means the user
            // cancelled, and the parameter is left unchanged.
            var value = Dialogs.RequestInput(new DialogInputSettings(parameter.Description, parameter.Name, DialogInputType.Text, ApplicaStrings.Value) { DefaultValue = parameter.Value, IsTextSelected = true });
            if (value == null)
                return;
            // If validation fails, the reason is shown as an error and the method returns without
            // assigning the value or calling onWritten.
            if (!ParametersHelpers.IsValidValueForVariable(parameter, value, true, out string error))
            {
                Dialogs.ShowMessage(new DialogMessageSettings(error, ApplicaStrings.Error, DialogMessageType.Error));
                return;
            }
            // Only the model's Value is set here. Any further step is left to onWritten, which is
            // awaited when it is given.
            parameter.Value = value;
            if (onWritten != null)
                await onWritten();
        });

        /// <inheritdoc />
        public Task<bool> ShowNFCWriteNotify() => Task.Run(() => Dialogs.ShowMessage(new DialogMessageSettings(ApplicaStrings.NFCWriteNotify, null, DialogMessageType.Question, DialogButton.YesNo)) == DialogResult.Yes);

        /// <inheritdoc />
        public Task<DialogResult> ShowMessage(DialogMessageSettings settings) => Task.Run(() => Dialogs.ShowMessage(settings));

        /// <inheritdoc />
        public Task ShowMessageAsync(DialogMessageSettings settings, int milliseconds) => Dialogs.ShowMessageAsync(settings, milliseconds);

        /// <inheritdoc />
        public Task<(string, ExportType, (DateTime, DateTime)?)?> ShowExport(ExportRequest request) => Task.Run(() =>
        {
            // The two export options are offered as a single choice. Null or an empty array means
            // cancelled and yields a null tuple.
            var choice = Dialogs.SelectInput(new DialogInputSettings(null, ApplicaStrings.ExportOptions, new List<string> { ApplicaStrings.SendEmail, ApplicaStrings.ShareWith }));
            if (choice == null || choice.Length == 0)
                return ((string, ExportType, (DateTime, DateTime)?)?)null;
            // The export type is chosen by comparing the first selected entry's text with the
            // SendEmail string; anything else becomes ShareWith. The name and the date range are
            // always null here.
            return (null, choice[0] == ApplicaStrings.SendEmail ? ExportType.SendEmail : ExportType.ShareWith, null);
        });

        /// <inheritdoc />
        public Task<bool?> ConfirmChanges(string title, string beforeHeader, string afterHeader, List<string> before, List<string> after) => Task.Run(() =>
        {
            // Zip pairs entries by index and stops at the shorter list. For example, before
            // ["1","2"] and after ["3"] give a single block pairing 1 with 3, and 2 is dropped.
            // Blocks are separated by a blank line.
            var lines = before.Zip(after, (b, a) => $"{beforeHeader}: {b}{Environment.NewLine}{afterHeader}: {a}");
            var result = Dialogs.ShowMessage(new DialogMessageSettings(string.Join(Environment.NewLine + Environment.NewLine, lines), title, DialogMessageType.Question, DialogButton.YesNo));
            // Yes gives true, No gives false, and any other result gives null.
            return result == DialogResult.Yes ? true : result == DialogResult.No ? false : (bool?)null;
        });

        /// <inheritdoc />
        public Task<DialogResult> ShowFirmwareUpdate(DialogFirmwareUpdateSettings settings) => Task.Run(() =>
        {
            var navigation = IoC.Instance.Resolve<INavigationService>();
            // The event starts unset. WaitOne blocks this pool thread until the view stores Result
            // and sets the event, so Result is read only after a choice has been made.
            var viewModel = new ShowFirmwareUpdateViewModel(settings, new ManualResetEvent(false));
            navigation.ShowDialog(viewModel);
            viewModel.ManualResetEvent.WaitOne();
            // The dialog is closed only after the answer has arrived.
            navigation.CloseDialog(viewModel);
            return viewModel.Result;
        });

        /// <inheritdoc />
        public Task<Dictionary<string, bool>> RequestMultipleCheckbox(string title, string message, Dictionary<string, bool> options) => Task.Run(() =>
        {
            var chosen = Dialogs.SelectInput(new DialogInputSettings(message, title, options.Keys.ToList(), true));
            // Cancel (null) gives null. Otherwise every key maps to whether it was chosen: with
            // keys A and B and only A chosen, the result is {A: true, B: false}.
            return chosen == null ? null : options.Keys.ToDictionary(key => key, key => chosen.Contains(key));
        });
    }
}
