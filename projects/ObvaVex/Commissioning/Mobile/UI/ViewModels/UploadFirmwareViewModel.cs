/*
 * Runs a firmware update on the connected device from a .pack file. FullDownload lets the user
 * pick a packet from the firmware folder or browse for one, and records analytics about the
 * trigger and source. For non-legacy targets it parses the file into a before/after version
 * comparison and asks for confirmation, then hands the bytes to OnUpdate. OnUpdate runs the update
 * service under a cancelable loading operation, waits for its completion callback, disconnects and
 * reports success. A static flag shared by all instances blocks a second run while one is active,
 * and every exit after it is set clears it again.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using ObvaVex.Commissioning.Mobile.Resources;
using ObvaVex.Commissioning.Mobile.ViewModels.BaseClasses;
using ObvaVex.Components.Services;
using ObvaVex.Mobile.Contracts;
using ObvaVex.Targeting;
using ObvaVex.Targeting.Resources;

namespace ObvaVex.Commissioning.Mobile.UI.ViewModels
{
    public class UploadFirmwareViewModel : BaseMobileNavigableViewModel
    {
        /// <summary>
        /// Shared by all instances. It is set at the start of a run and reset on each exit path
        /// after that, so a call made while another run is active returns at once.
        /// </summary>
        public static bool alreadyUpdating;

        /// <summary>
        /// When true, the exits for a lost connection, a cancelled selection or a missing file also
        /// close the connection. The corrupt-file and declined-confirmation exits do not
        /// disconnect.
        /// </summary>
        public bool DisconnectOnCancel { get; set; }

        public async Task FullDownload()
        {
            // Resolved outside the try block so the finally block can log the event on every path,
            // including the early returns.
            var firebase = IoC.Instance.Resolve<Commissioning.Services.Contracts.IFirebaseAnalyticsService>();
            try
            {
                if (alreadyUpdating)
                {
                    // Returns without touching the flag, because the flag belongs to the run
                    // already in progress.
                    return;
                }

                alreadyUpdating = true;
                if (!MobileWorkspace.IsConnectionAlive)
                {
                    if (DisconnectOnCancel)
                    {
                        Disconnect();
                    }

                    alreadyUpdating = false;
                    return;
                }

                // Get the packet files in the firmware folder
                string[] packetFiles = null;
                // If the folder is missing, packetFiles stays null and the flow falls through to
                // the yes/no question.
                if (Directory.Exists(MobileWorkspace.Paths.FirmwareFolder))
                {
                    packetFiles = Directory.GetFiles(MobileWorkspace.Paths.FirmwareFolder, "*.pack");
                }

                byte[] file = null;
                if (packetFiles != null && packetFiles.Length > 0)
                {
                    // Request the selection to the user
                    string[] messageResult = DialogService.SelectInput(new Components.Services.DialogInputSettings(ApplicaStrings.SelectFile, null, new System.Collections.Generic.List<string>(packetFiles.Select(s => System.IO.Path.GetFileName(s))) { ApplicaStrings.Browse }));

                    // The dialog offers the bare file names followed by a Browse entry. A null
                    // result means the user cancelled.
                    if (messageResult == null)
                    {
                        if (DisconnectOnCancel)
                        {
                            Disconnect();
                        }

                        alreadyUpdating = false;
                        return;
                    }
                    else if (messageResult.Length == 1 && messageResult[0] != ApplicaStrings.Browse)
                    {
                        // The chosen bare name is matched as a suffix of the full paths, and the
                        // first match wins. Choosing Browse, or any result that is not exactly one
                        // item, leaves file null so the browse dialog opens below.
                        file = File.ReadAllBytes(packetFiles.First(f => f.EndsWith(messageResult[0])));
                    }
                }
                else if (DialogService.ShowMessage(new Components.Services.DialogMessageSettings(ApplicaStrings.PleaseSelectFirmware, null, DialogMessageType.Question, DialogButton.YesNo)) == DialogResult.No)
                {
                    // When no packets are found, answering No cancels the run. Answering Yes goes
                    // on to the browse dialog.
                    if (DisconnectOnCancel)
                    {
                        Disconnect();
                    }

                    alreadyUpdating = false;
                    return;
                }
                // Logged before the file is read, so the trigger is recorded even when the user
                // then cancels the browse dialog.
                firebase.PutString("pribero_FwUpdate_trigger", FirebaseEventTrigger);
                if (file == null)
                {
                    // Browsing happens only when the dialog service is the mobile one. A cancelled
                    // browse, or any other dialog service, leaves file null, which ends the run
                    // below.
                    file = (DialogService as IMobileDialogService)?.BrowseFile(TargetingStrings.Firmware, null, "*.pack", out _)?.ReadAllBytes();
                    // The source is recorded as "local" even if browsing produced no file.
                    firebase.PutString("pribero_FwUpdate_source", "local");
                }
                else
                {
                    firebase.PutString("pribero_FwUpdate_source", "packet");
                }

                if (file == null)
                {
                    if (DisconnectOnCancel)
                    {
                        Disconnect();
                    }

                    alreadyUpdating = false;
                    return;
                }

                // One row is added to each list for every binary the packet contains, so the two
                // lists always grow together.
                List<string> before = new(), after = new();
                try
                {
                    // Legacy targets skip parsing entirely. Both lists then stay empty and the
                    // confirmation step is skipped.
                    if (!MobileWorkspace.LegacyTarget)
                    {
                        // Any exception thrown while parsing or reading versions lands in the
                        // catch below, which treats the file as corrupt.
                        SmartPacket packet = new(file);
                        _ = packet.TryGetCommissioningInfo();
                        if (packet.ContainsBoot)
                        {
                            string availableVersion = Communication.CommMasterTypes.DevVer.Format(packet.TryGetBinaryInfo(SmartPacketBinary.Boot).Version);
                            // "----" stands in when the connected device has not reported its
                            // version.
                            string currentVersion = MobileWorkspace.DeviceInfo?.BootloaderVersion ?? "----";
                            after.Add(ApplicaStrings.Bootloader + ": " + availableVersion);
                            before.Add(ApplicaStrings.Bootloader + ": " + currentVersion);
                        }
                        if (packet.ContainsFirmware)
                        {
                            string availableVersion = Communication.CommMasterTypes.DevVer.Format(packet.TryGetBinaryInfo(SmartPacketBinary.Firmware).Version);
                            string currentVersion = MobileWorkspace.DeviceInfo?.FirmwareVersion ?? "----";
                            after.Add(ApplicaStrings.FirmwareA + ": " + availableVersion);
                            before.Add(ApplicaStrings.FirmwareA + ": " + currentVersion);
                        }
                        if (packet.ContainsApplication)
                        {
                            // The application version is taken as-is from the commissioning info
                            // instead of going through DevVer formatting like the boot and
                            // firmware versions.
                            string availableVersion = packet.TryGetCommissioningInfo().Info.Version;
                            string currentVersion = MobileWorkspace.ApplicationInfo?.Version ?? "----";
                            after.Add(ApplicaStrings.FirmwareB + ": " + availableVersion);
                            before.Add(ApplicaStrings.FirmwareB + ": " + currentVersion);
                        }
                    }
                }
                catch (Exception ex)
                {
                    Commissioning.Utils.DebugLogsUtils.WriteLine(ApplicaStrings.UpdateFileCorruptedOrNotValid + ":" + ex.Message + Environment.NewLine + ex.StackTrace);
                    // In verbose debug mode the dialog shows the exception message and stack
                    // trace. Otherwise it shows only the generic error text.
                    if (PlatformService.IsVerboseDebugEnabled)
                    {
                        DialogService.ShowMessage(new Components.Services.DialogMessageSettings(ex.Message + Environment.NewLine + ex.StackTrace, ApplicaStrings.UpdateFileCorruptedOrNotValid, DialogMessageType.Information, DialogButton.Ok));
                    }
                    else
                    {
                        DialogService.ShowMessage(new Components.Services.DialogMessageSettings(ApplicaStrings.UpdateFileCorruptedOrNotValid, DialogMessageType.Error, DialogButton.Ok));
                    }

                    alreadyUpdating = false;
                    return;
                }

                // Confirmation is asked only when at least one binary was found. For example, a
                // packet holding a bootloader and firmware gives two rows in each list.
                if (before.Count == after.Count && before.Count > 0)
                {
                    bool? shouldUpdate = await IoC.Instance.Resolve<Commissioning.Mobile.Services.Contracts.IPopupService>().ConfirmChanges(ApplicaStrings.UpdateInfo, ApplicaStrings.Before, ApplicaStrings.After, before, after);
                    // Both a dismissed popup (null) and an explicit refusal (false) abort the
                    // update.
                    if (shouldUpdate != true)
                    {
                        // The abort message is started without being awaited, so the flag is reset
                        // right away.
                        _ = DialogService.ShowMessageAsync(new Components.Services.DialogMessageSettings(ApplicaStrings.UpdateAborted, DialogMessageType.Error, DialogButton.Ok), 2000);
                        alreadyUpdating = false;
                        return;
                    }
                }

                // The error string is ignored here. OnUpdate shows the success message itself.
                _ = await OnUpdate(file);
                alreadyUpdating = false;
                return;
            }
            catch (Exception)
            {
                // Any unexpected exception is swallowed and ends the run, with the flag reset so
                // the update can be started again.
                alreadyUpdating = false;
                return;
            }
            finally
            {
                firebase.LogEvent("Action_FirmwareUpdate");
            }
        }

        /// <summary>
        /// Returns the error text reported by the update service, or null or whitespace on success.
        /// The service reports completion through a callback, and a ManualResetEvent turns that
        /// callback into something the operation body can await.
        /// </summary>
        public async Task<string> OnUpdate(byte[] file)
        {
            string error = null;
            // An indeterminate, cancelable operation with totalSteps -1. The same object is passed
            // to the update service.
            LoadingOperation loadingOperation = new(bodyText: ApplicaStrings.PleaseWait, titleText: ApplicaStrings.Updating, currentStep: 0, totalSteps: -1)
            {
                Cancelable = true,
                Indeterminate = true
            };
            _ = await LoadingService.ExecuteOperationAsync(loadingOperation, async () =>
              {
                  // Initializes the updating process
                  using ManualResetEvent waitHandle = new(false);

                  // The return value of Update is discarded. The wait below ends only when the
                  // callback sets the handle, and the callback also stores the error first.
                  _ = IoC.Instance.Resolve<Commissioning.Mobile.Services.Contracts.IUpdateService>().Update(MobileWorkspace, (s) =>
                  {
                      error = s;
                      _ = waitHandle.Set();
                  }, file, loadingOperation);
                  _ = await waitHandle.WaitOneAsync();
              });

            // Disconnects whether the update succeeded or failed.
            Disconnect();

            // Only success is shown here. An error is left for the caller to handle.
            if (string.IsNullOrWhiteSpace(error))
            {
                DialogService.ShowMessage(new Components.Services.DialogMessageSettings(ApplicaStrings.UpdateSuccessfull, DialogMessageType.Information, DialogButton.Ok));
            }

            return error;
        }

        /// <summary>
        /// Starts closing the workspace without waiting for the close to finish.
        /// </summary>
        void Disconnect() => MobileWorkspace.Close(true).ConfigureAwait(false);

        /// <summary>
        /// Sent as the pribero_FwUpdate_trigger analytics value; callers can override the default
        /// "manual".
        /// </summary>
        public string FirebaseEventTrigger { get; set; } = "manual";
    }
}
