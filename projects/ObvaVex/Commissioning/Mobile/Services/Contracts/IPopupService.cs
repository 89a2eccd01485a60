using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using ObvaVex.Commissioning.BusinessModels;
using ObvaVex.Commissioning.Mobile.ViewModels.DataModel;
using ObvaVex.Components.Services;

namespace ObvaVex.Commissioning.Mobile.Services.Contracts
{
    /// <summary>
    /// The app's popups; each task ends when the user has answered.
    /// </summary>
    public interface IPopupService
    {
        /// <summary>
        /// Shows the detail of an alarm.
        /// </summary>
        Task ShowAlarm(AlarmInfoModel alarm);

        /// <summary>
        /// Lets the user edit a parameter's value; <paramref name="onWritten"/> runs once a value is written.
        /// </summary>
        Task EditParam(Parameter parameter, Func<Task> onWritten);

        /// <summary>
        /// Reminds that written values reach the device through NFC; true when the user asks not to be reminded again.
        /// </summary>
        Task<bool> ShowNFCWriteNotify();

        /// <summary>
        /// Shows a message; the task gives the button the user chose.
        /// </summary>
        Task<DialogResult> ShowMessage(DialogMessageSettings settings);

        /// <summary>
        /// Shows a message for a while.
        /// </summary>
        Task ShowMessageAsync(DialogMessageSettings settings, int milliseconds);

        /// <summary>
        /// Asks how an export leaves the phone: the recipient (or null), the way, and the optional date range;
        /// null when the user cancels.
        /// </summary>
        Task<(string, ExportType, (DateTime, DateTime)?)?> ShowExport(ExportRequest request);

        /// <summary>
        /// Shows the values before and after a change; true when the user confirms, false or null otherwise.
        /// </summary>
        Task<bool?> ConfirmChanges(string title, string beforeHeader, string afterHeader, List<string> before, List<string> after);

        /// <summary>
        /// Offers a firmware update: Custom to update, No to be reminded later, Cancel.
        /// </summary>
        Task<DialogResult> ShowFirmwareUpdate(DialogFirmwareUpdateSettings settings);

        /// <summary>
        /// Lets the user tick options; null when the user cancels.
        /// </summary>
        /// <param name="options">The options, each with whether it is ticked.</param>
        Task<Dictionary<string, bool>> RequestMultipleCheckbox(string title, string message, Dictionary<string, bool> options);
    }
}
