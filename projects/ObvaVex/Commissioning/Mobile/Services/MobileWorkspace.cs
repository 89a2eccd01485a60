/*
 * Builds the export archive, uploads the diagnostic log and runs the firmware-update prompt for
 * the connected device. ExportAll writes each chosen report into the reports folder, zips the
 * files that exist, deletes the loose copies and then asks the user whether to mail or share the
 * archive. Firmware prompting starts in ShowNotifyFirmware, which reads a per-device reminder flag
 * from the registry and calls NotifyFirmwareUpdate; that method picks a pack file, compares it
 * with the device using CheckUpdatedPackVersion and writes the flag back from the user's answer.
 * Both legacy read helpers return a (error, data) pair in which the error is null exactly when
 * data was read.
 */
using Pribero.Compiler.DataModel;
using ObvaVex.Commissioning.BusinessModels;
using ObvaVex.Commissioning.Mobile.Legacy;
using ObvaVex.Commissioning.Mobile.Resources;
using ObvaVex.Commissioning.Mobile.Services.Contracts;
using ObvaVex.Commissioning.Mobile.UI.ViewModels;
using ObvaVex.Commissioning.Mobile.Utils;
using ObvaVex.Commissioning.Mobile.ViewModels.DataModel;
using ObvaVex.Commissioning.Resources;
using ObvaVex.Commissioning.Services.Contracts;
using ObvaVex.Commissioning.Utils;
using ObvaVex.Commissioning.ViewModels;
using ObvaVex.Communication;
using ObvaVex.Components;
using ObvaVex.Components.Services;
using ObvaVex.Targeting;
using ObvaVex.Targeting.BusinessModels;
using ObvaVex.Utils;
using Microsoft.IdentityModel.Tokens;
using NPOI.SS.Formula.Functions;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using Xamarin.Essentials;
using Xamarin.Forms;

namespace ObvaVex.Commissioning.Mobile.Services
{
    /// <summary>
    /// A service for manage and control the Workspace.
    /// </summary>
    public partial class MobileWorkspace: WorkspaceDesignerViewModel
    {
        #region Public Methods

        /// <summary>
        /// Export all avaiable information about the target.
        /// </summary>
        /// <returns></returns>
        public async void ExportAll(bool showDialog, Dictionary<string, bool> initialFlags = null)
        {
            // Stays empty unless no file could be exported or the archive path was never set; any
            // other text shows an error popup instead of the export choices.
            string error = string.Empty;
            // Every section defaults to on, so a null initialFlags exports all five sections and
            // never shows the options dialog, even when showDialog is true.
            bool exportParametersList = true;
            bool exportActiveAlarms = true;
            bool exportHistoryAlarms = true;
            bool exportLogs = true;
            bool exportInfo = true;
            bool position = false;

            if (initialFlags != null)
            {
                Dictionary<string, bool> flags;

                // The dialog starts from initialFlags and returns the user's choices; a null
                // result means the user cancelled.
                if (showDialog)
                    flags = await IoC.Instance.Resolve<IPopupService>().RequestMultipleCheckbox(null, ApplicaStrings.ExportOptions, initialFlags);
                else
                    flags = initialFlags;

                //User press Cancel button
                if (flags == null)
                    return;

                // TryGetValue sets its out value to false when the key is missing, so any section
                // absent from the flags is skipped rather than kept at its default.
                flags.TryGetValue(ApplicaStrings.ParameterList, out exportParametersList);
                flags.TryGetValue(ApplicaStrings.ActiveAlarms, out exportActiveAlarms);
                flags.TryGetValue(ApplicaStrings.AlarmHistory, out exportHistoryAlarms);
                flags.TryGetValue(CommissioningStrings.Logs, out exportLogs);
                flags.TryGetValue(ApplicaStrings.Info, out exportInfo);

                // With every section off there is nothing to build, so the method returns without
                // the loading screen, analytics or popups.
                if(!exportParametersList && !exportActiveAlarms && !exportHistoryAlarms && !exportLogs && !exportInfo)
                    return;
            }

            string zipFilePath = null;
            // MenuTitle is used as given, but file names leave out its invalid characters; only the
            // fallback name has its spaces replaced.
            string deviceName = !string.IsNullOrWhiteSpace(MenuTitle) ? MenuTitle : ApplicaStrings.NamelessDevice.Replace(' ', '_');
            // The machine code comes from the OV OEM block when its ID is valid, and otherwise
            // from the plain MachineCode field.
            string applicationName = TargetOemInfo.OV_OemID.IsValid() ? TargetOemInfo.OV_MachineCode : TargetOemInfo.MachineCode;
            // A null version turns into an empty string in the file names, which leaves two
            // underscores next to each other.
            string applicationVersion = Workspace.Info?.Version;
            // Any colon still left after invalid characters are removed becomes a dot, so a time
            // such as 14:05 appears as 14.05.
            string date = ApplicationUtils.RemoveInvalidCharacters(DateTime.Now.ToString(DateUtils.DateTimeFormat))
                .Replace(':', '.');

            // This operation also reaches RetrieveLogsFromDevice, which can report progress
            // through it while logs are read.
            LoadingOperation operation = new LoadingOperation(ApplicaStrings.PleaseWait, ApplicaStrings.Export);
			
            // zipFilePath and error are assigned inside this delegate and read after it, so each
            // decision below depends on what the delegate finished.
            await LoadingService.ExecuteOperationAsync(operation, async () =>
            {
                string fileName = null;
                List<string> results = new List<string>();

                // The registry can change the extension of the alarm and log files, which is XLSX
                // when no value is stored; the zip and the info file do not use it.
                RegistryService.TryGetValue("LogMgmtExtension", out string logExtension, defaultVal: Constants.XLSX_EXTENSION);
				
                // ExportParametersList may return null or a path that was not written; the filter
                // before zipping removes such entries.
                if(exportParametersList)
                    results.Add(await ExportParametersList());

                if (exportActiveAlarms)//Export of active alarms
                {
                    //Build results
                    fileName = $"{deviceName.RemoveInvalidCharacters()}_{ApplicaStrings.ActiveAlarms.Replace(' ', '_')}_{applicationName}_{applicationVersion}_{date}.{logExtension}";

                    string fullName = Path.Combine(PersonalPaths.ReportsFolder, fileName);
                    Directory.CreateDirectory(PersonalPaths.ReportsFolder);

                    // A device with no alarm parameter gets no active-alarms file, although its
                    // file name has already been built.
                    if (Workspace.Parameters.Any(p => p.HasAttribute(ParameterAttributes.Alarm)))//Only device with alarms
                    {
                        CreateAlarmsCSV(LoadAlarmsDataActive(), fullName);
                        results.Add(fullName);
                    }
                }

                if (exportHistoryAlarms)//Export of history alarms
                {
                    //Build results
                    fileName = $"{deviceName.RemoveInvalidCharacters()}_{ApplicaStrings.AlarmHistory.Replace(' ', '_')}_{applicationName}_{applicationVersion}_{date}.{logExtension}";
                    string fullName = Path.Combine(PersonalPaths.ReportsFolder, fileName);
                    Directory.CreateDirectory(PersonalPaths.ReportsFolder);

                    #region VERY HARD CODED

                    // History alarms are written only for the Legacy1 and Legacy2_iM device types;
                    // every other type adds nothing to the archive.
                    switch (ConnectedDeviceType)
                    {
                        case DeviceType.Legacy1:
                        case DeviceType.Legacy2_iM:

                            CreateAlarmsCSV(LoadAlarmsDataHistory(), fullName, isHistory: true);
                            results.Add(fullName);

                            break;
                    }

                    #endregion VERY HARD CODED
                }

                if (exportLogs)
                {
                    #region Log

                    // Logs are read from the device first, and the stored logs for this serial
                    // number are looked up after that.
                    RetrieveLogsFromDevice(operation);
           
                    //Get logs for appropriate device serial number
                    var storedLogs = await RetrieveStoredLogsForDeviceAsync(DeviceInfo?.SerialNumber);
                    // When no logs are stored for the serial number, no log file is written and
                    // the other sections go ahead.
                    if (storedLogs != null)
                    {
                        //Build results
                        fileName = $"{deviceName.RemoveInvalidCharacters()}_{CommissioningStrings.Logs.Replace(' ', '_')}_{applicationName}_{applicationVersion}_{date}.{logExtension}";
                        string fullName = Path.Combine(PersonalPaths.ReportsFolder, fileName);
                        Directory.CreateDirectory(PersonalPaths.ReportsFolder);

                        GenerateLogsFile(fullName, storedLogs);
                        results.Add(fullName);
                    }

                    #endregion Log
                }
                
                if (exportInfo)
                {
                    //Build results
                    var info = new InfoViewModel();
                    // The device's date row holds its placeholder until the info's background loop reads the date.
                    while (info.DeviceInfos.Any(i => i.Value == ApplicaStrings.Loading)) await Task.Delay(50);
                    // Item1 is the path of the written info file and Item2 is the flag that is
                    // later sent to analytics as the position value.
                    var exportInfoResult = await ExportDeviceInfo(info.DeviceInfos);
                    fileName = exportInfoResult.Item1;
                    position = exportInfoResult.Item2;
                    
                    results.Add(fileName);
                }

                // Blank paths and paths with no file on disk are dropped, so only files that were
                // really written go into the archive.
                results = results.Where(r => !string.IsNullOrWhiteSpace(r) && File.Exists(r)).ToList();
                // The name follows the sections' pattern without a section tag, for example
                // device_machine_version_date.zip.
                zipFilePath = PathUtils.Combine(PersonalPaths.ReportsFolder, $"{deviceName.RemoveInvalidCharacters()}_{applicationName}_{applicationVersion}_{date}.zip");

                if (results.Count() > 0)
                {
                    // File.Create overwrites an archive of the same name, and disposing the stream
                    // finishes the zip before the sources are deleted.
                    using (var zipStream = new ICSharpCode.SharpZipLib.Zip.ZipOutputStream(File.Create(zipFilePath)))
                    {
                        foreach (string file in results)
                            ZipUtils.CompressFile(zipStream, file);
                    }

                    // Once zipped, the loose report files are deleted and only the archive stays
                    // in the reports folder.
                    results.ForEach(f => FileUtils.DeleteSafe(f));
                }
                else
                    error = ApplicaStrings.NoExportableFiles;
            });

            // The analytics call runs after every export, failed ones included, and records
            // position as "True" or "False".
            IFirebaseAnalyticsService firebaseAnalyticsService = IoC.Instance.Resolve<IFirebaseAnalyticsService>();
            firebaseAnalyticsService.PutString("pribero_ExportAll_position", position.ToString());
            firebaseAnalyticsService.LogEvent("Action_ExportAll");

            // A path that was never set means the delegate did not get as far as the zip, so this
            // overrides any earlier error with the unknown-error text.
            if (string.IsNullOrWhiteSpace(zipFilePath))
                error = ApplicaStrings.UnknownError;

            if (string.IsNullOrWhiteSpace(error))
            {
                // The export choices show 500 ms after the loading operation ends rather than at
                // once.
                await TaskUtils.DoActionDelayed(500, async () =>
                {
                    var exportAnswer = await IoC.Instance.Resolve<IPopupService>().ShowExport(new ExportRequest());
                    if (exportAnswer == null)
                        return;

                    var exportType = exportAnswer?.Item2;

                    if (exportType != null)
                    {
                        switch (exportType.Value)
                        {
                            case ExportType.SendEmail:
                                // Default recipients come from the registry as one comma-separated
                                // string, which is split into separate addresses before the mail
                                // is built.
                                RegistryService.TryGetValue("LogExportDefaultMail", out string mails, string.Empty);

                                // With device "Pump", machine "M1" and version "1.2", the subject
                                // ends in "Pump [M1 v1.2]"; the device name keeps its raw form
                                // here.
                                string subject = $"{ApplicaStrings.DataExportMailSubject} {deviceName} [{applicationName} v{applicationVersion}]";
                                SendAttachmentsViaMail(subject, zipFilePath.Yield().ToArray(), null, false, mails?.Split(','));
                                break;
                            case ExportType.ShareWith:
                                (IoC.Instance.Resolve<IDialogService>() as MobileDialogService).SaveFile(zipFilePath.Yield().ToArray());
                                break;
                        }
                    }
                }, nameof(ExportAll));
            }
            else
                await IoC.Instance.Resolve<IPopupService>().ShowMessage(new DialogMessageSettings(error, ApplicaStrings.Error, DialogMessageType.Error));
        }

        /// <summary>
        /// Upload diagnostic log!
        /// </summary>
        /// <returns></returns>
        public async Task UploadDiagnosticLog()
        {
            try
            {
                // The diagnostic folder is created on first use so that WriteAllLines below has a
                // place to write.
                if (!Directory.Exists(CommissioningConstants.DiagnosticLogsDir))
                    Directory.CreateDirectory(CommissioningConstants.DiagnosticLogsDir);


                string platform = Xamarin.Essentials.DeviceInfo.Platform.ToString();
                string date = ApplicationUtils.RemoveInvalidCharacters(DateTime.Now.ToString(DateUtils.DateTimeFormat)).Replace(':', '.');

                // The file name joins the platform, app name, assembly version and date, and its
                // spaces become underscores, for example "Android_App_Name_1.0_date.txt".
                string fileName = PathUtils.Combine(CommissioningConstants.DiagnosticLogsDir, $"{platform}_{ApplicationConstants.AppName}_{IoC.Instance.Resolve<IPlatformService>().AssemblyVersion}_{date}.txt".Replace(' ', '_'));

                // The info lines come first, then one blank entry, then the diagnostic entries in
                // the reverse of their stored order.
                List<string> logFileLines = IoC.Instance.Resolve<IInfoService>()?.GetInfo();
                logFileLines.Add(Environment.NewLine);
                var diagLogList = DebugLogsUtils.DiagnosticList;
                diagLogList.Reverse();
                logFileLines.AddRange(diagLogList);
                File.WriteAllLines(fileName, logFileLines);

                // The remote path is the upload folder constant joined with the local file name
                // alone, so each upload keeps its platform, version and date name.
                if (await ApplicationUtils.TryUploadFile(fileName, PathUtils.Combine(Constants.S3_FOLDER_DIAGNOSTIC_LOGS, Path.GetFileName(fileName))))
                {
                    // The message is not awaited; the local file is deleted only after an upload
                    // that succeeds, so a failed upload leaves it in the diagnostic folder.
                    IoC.Instance.Resolve<IPopupService>().ShowMessageAsync(new DialogMessageSettings(ApplicaStrings.DiagnosticUploadMessage,
                        DialogMessageType.Info), 2000).ConfigureAwait(false);
                    FileUtils.DeleteSafe(fileName);
                }
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Check if to notify the firmware update.
        /// </summary>
        public void ShowNotifyFirmware()
        {
            // The reminder flag is stored per serial number and application version and reads as
            // true when unset, so a new device or version is reminded again.
            IoC.Instance.Resolve<IRegistryService>().TryGetValue(RegistryKeys.GetProductKey("RemindMeLaterUpdateFW", DeviceInfo?.SerialNumber, ApplicationInfo?.Version), out bool remind, defaultVal: true);
            // The prompt appears only once per session and only on Bluetooth or cabled
            // connections; NotifyFirmwareUpdate clears the session flag itself.
            if (isFirstFWNotify && remind)
                if (ConnectionType == ConnectionType.Bluetooth || ConnectionType == ConnectionType.Cabled)
                    NotifyFirmwareUpdate();
        }

        /// <summary>
        /// Check for possible smartpacket version update.
        /// </summary>
        /// <param name="packInfo"></param>
        /// <returns></returns>
        public bool CheckUpdatedPackVersion(SmartPacket packInfo)
        {
            // Versions are compared component by component ("1.3.0" is newer than "1.2.10"); a
            // version that does not parse is older than any that does.
            string appVersion = ApplicationInfo?.Version;

            string packAppVersion = packInfo.TryGetCommissioningInfo()?.Info?.Version;

            // Bootloader, firmware and application are checked in that order, and the first newer
            // part returns true. With no current target the comparison is against null and is
            // false, so only the application version can count.
            if (packInfo.ContainsBoot && packInfo.TryGetBinaryInfo(SmartPacketBinary.Boot).Version > CurrentTarget?.Master.DeviceVer.Bootloader)
                return true;
            else if (packInfo.ContainsFirmware && packInfo.TryGetBinaryInfo(SmartPacketBinary.Firmware).Version > CurrentTarget?.Master.DeviceVer.Firmware)
                return true;
            else if (packInfo.ContainsApplication && ApplicationUtils.CompareVersion(packAppVersion, appVersion) > 0)
                return true;

            return false;
        }

        /// <summary>
        /// Notify firmware update
        /// </summary>
        public async void NotifyFirmwareUpdate()
        {
            try
            {
                // The flag is cleared before anything that can throw, so the prompt is not
                // repeated this session even when the checks below fail.
                isFirstFWNotify = false;

                // Legacy targets never get this prompt.
                if (!LegacyTarget)
                {
                    //Firmware pack file
                    if (Directory.Exists(Paths.FirmwareFolder) && File.Exists(Paths.FirmwareUpdatePath))
                    {
                        string newFwPath = string.Empty;
                        string releaseNote = string.Empty;
                        byte[] packFile = new byte[] { };

                        // An update description applies when it lists no profiles, lists the
                        // active profile name, or the active profile is the reserved one named
                        // here.
                        Update update = XmlUtils.FromXml<Update>(Paths.FirmwareUpdatePath);
                        if (update != null && ((update.Profiles == null || update.Profiles.Length == 0 || update.Profiles.Any(p => p.Equals(ActiveProfile.Name)))
                            || ActiveProfile.Name == "ReservedPriberoProfile"))
                        {

                            if (update.ReleaseNotes != null && update.ReleaseNotes.Length > 0)
                            {
                                // The note in the current UI culture is preferred, then the en-US
                                // note, then the first note in the file.
                                releaseNote = update.ReleaseNotes.FirstOrDefault(note => note.Language == System.Globalization.CultureInfo.DefaultThreadCurrentUICulture.Name)?.Note ??
                                        update.ReleaseNotes.FirstOrDefault(note => note.Language == "en-US")?.Note ?? update.ReleaseNotes.FirstOrDefault()?.Note;
                                // Tabs are removed everywhere, but leading whitespace is trimmed
                                // only when the note starts with a newline.
                                releaseNote = releaseNote.Replace("\t", "");
                                if (releaseNote.StartsWith("\n"))
                                    releaseNote = releaseNote.TrimStart();
                            }
                            
                            string[] packFiles = Directory.GetFiles(Paths.FirmwareFolder, "*.pack");
                            List<string> deviceVersions = new List<string>();
                            List<string> packVersions = new List<string>();

                            SmartPacket packInfo = null;
                            uint boot = 0;
                            uint fw = 0;
                            string app = null;
                            uint loadBoot = 0;
                            uint loadFw = 0;
                            string loadApp = null;

                            // With no pack files the method returns without a dialog and without
                            // touching the reminder flag.
                            if (packFiles != null && packFiles.Length > 0)
                            {
                                // A pack whose file name matches the one in the update description
                                // is used directly; the other packs are scanned only when none
                                // matches.
                                string file = packFiles.Where(p => Path.GetFileName(p).Equals(update.File)).FirstOrDefault();
                                if (string.IsNullOrWhiteSpace(file))
                                {
                                    foreach (string filepath in packFiles)
                                    {
                                        packFile = File.ReadAllBytes(filepath);
                                        packInfo = new SmartPacket(packFile);
                                        loadBoot = packInfo.TryGetBinaryInfo(SmartPacketBinary.Boot).Version;
                                        loadFw = packInfo.TryGetBinaryInfo(SmartPacketBinary.Firmware).Version;
                                        loadApp = packInfo.TryGetCommissioningInfo()?.Info?.Version;
                                        
                                        // The first pack that passes the device check sets the
                                        // baseline versions; a pack that fails leaves newFwPath
                                        // null, so the next pack takes over as the baseline
                                        // candidate.
                                        if (string.IsNullOrWhiteSpace(newFwPath))
                                        {
                                            app = packInfo.TryGetCommissioningInfo()?.Info?.Version;
                                            boot = packInfo.TryGetBinaryInfo(SmartPacketBinary.Boot).Version;
                                            fw = packInfo.TryGetBinaryInfo(SmartPacketBinary.Firmware).Version;
                                            // CheckUpdatedPackVersion compares against the
                                            // connected device, so a pack that is not newer than
                                            // the device is not offered.
                                            newFwPath = CheckUpdatedPackVersion(packInfo) ? filepath : null;
                                        }
                                        else if (loadBoot > boot || loadFw > fw || ApplicationUtils.CompareVersion(loadApp, app) > 0)
                                            newFwPath = filepath;
                                    }

                                    // The pack chosen is read again, so its versions are shown and its bytes sent.
                                    if (!string.IsNullOrWhiteSpace(newFwPath))
                                    {
                                        packFile = File.ReadAllBytes(newFwPath);
                                        packInfo = new SmartPacket(packFile);
                                    }
                                }
                                else
                                {
                                    packFile = File.ReadAllBytes(file);
                                    packInfo = new SmartPacket(packFile);

                                    // The matching pack is still offered only when it is newer
                                    // than the device in at least one part.
                                    newFwPath = CheckUpdatedPackVersion(packInfo) ? file : null;
                                }
                            }
                            else
                                return;

                            // The version lists are built even when no pack is chosen, but the
                            // dialog below shows them only when newFwPath is set; "----" stands in
                            // for a device version that is not known.
                            if (packInfo?.ContainsBoot == true)
                            {
                                string packBootVer = CommMasterTypes.DevVer.Format(packInfo.TryGetBinaryInfo(SmartPacketBinary.Boot).Version);
                                string bootVer = DeviceInfo?.BootloaderVersion ?? "----";

                                // The dialog shows the device versions before the pack versions.
                                packVersions.Add(ApplicaStrings.Bootloader + ": " + packBootVer);
                                
                                deviceVersions.Add(ApplicaStrings.Bootloader + ": " + bootVer);
                            }

                            if (packInfo?.ContainsFirmware == true)
                            {
                                string packFwVer = CommMasterTypes.DevVer.Format(packInfo.TryGetBinaryInfo(SmartPacketBinary.Firmware).Version);
                                string fwVer = DeviceInfo?.FirmwareVersion ?? "----";

                                packVersions.Add(ApplicaStrings.FirmwareA + ": " + packFwVer);
                                
                                deviceVersions.Add(ApplicaStrings.FirmwareA + ": " + fwVer);
                            }

                            if (packInfo?.ContainsApplication == true)
                            {
                                string packAppVer = packInfo.TryGetCommissioningInfo().Info.Version;
                                string appVer = ApplicationInfo?.Version ?? "----";

                                packVersions.Add(ApplicaStrings.FirmwareB + ": " + packAppVer);
                                
                                deviceVersions.Add(ApplicaStrings.FirmwareB + ": " + appVer);
                            }

                            // The dialog shows only when a pack was chosen, and its bytes are what
                            // gets sent if the user accepts.
                            if (!string.IsNullOrWhiteSpace(newFwPath))
                            {
                                bool setStatus = true;
                                string error = string.Empty;

                                switch (await IoC.Instance.Resolve<IPopupService>().ShowFirmwareUpdate(new DialogFirmwareUpdateSettings(
                                    ApplicaStrings.UpdateFirmwareMessage,
                                    ApplicaStrings.UpdateFirmware,
                                    ApplicaStrings.AreYouSure, deviceVersions, packVersions, releaseNote)))
                                {
                                    case Components.Services.DialogResult.No:
                                        // No keeps the reminder on, so the next session with this
                                        // serial and version asks again.
                                        setStatus = true;
                                        break;

                                    case Components.Services.DialogResult.Cancel:
                                        // Cancel stores false under the key that
                                        // ShowNotifyFirmware reads, which stops the prompt for
                                        // this serial number and application version.
                                        setStatus = false;
                                        break;

                                    // Custom starts the upload with the chosen pack's bytes and
                                    // tags its analytics trigger as "auto"; the reminder value
                                    // stays true.
                                    case Components.Services.DialogResult.Custom:

                                        var uploadFirmware = IoC.Instance.Resolve<UploadFirmwareViewModel>();
                                        uploadFirmware.FirebaseEventTrigger = "auto";
                                        error = await uploadFirmware.OnUpdate(packFile);
                                        break;
                                }

                                //If an error has been shown, avoid to notify again next time
                                if (!string.IsNullOrWhiteSpace(error))
                                    setStatus = true;

                                // Results that no case handles leave setStatus at true; the key
                                // matches the one in ShowNotifyFirmware, so the two methods share
                                // this flag.
                                IoC.Instance.Resolve<IRegistryService>().TrySetValue(RegistryKeys.GetProductKey("RemindMeLaterUpdateFW", DeviceInfo?.SerialNumber, ApplicationInfo?.Version), setStatus);
                            }
                        }
                    }
                }
            }
            catch (Exception)
            {

            }
        }

        /// <summary>
        /// Read the legacy log.
        /// </summary>
        /// <param name="offset"></param>
        /// <param name="size"></param>
        private (string, byte[]) HandleReadLegacyLogData(uint offset, uint size, LoadingOperation operation, long operationOffset, long operationTotal)
        {
            try
            {
                // Offset and size are cast to int, so they must fit in int's range; the operation
                // and its offset and total are passed through so the read can report progress.
                byte[] data = LegacyManager.ReadLog((int)size, (int)offset, CurrentSlaveIdResponse.SlaveAddress, 1000, operation, operationOffset, operationTotal);
                // A null read returns the communication error with null data, a non-null read
                // returns a null error, and an exception returns the log-file error.
                return (data != null ? null : ApplicaStrings.CommunicationError, data);
            }
            catch (Exception)
            {
                return (ApplicaStrings.LogFileError, null);
            }
        }

        /// <summary>
        /// Read the legacy alarms log.
        /// </summary>
        /// <param name="offset"></param>
        /// <param name="size"></param>
        public (string, byte[]) HandleReadLegacyAlarmsLogData(uint offset, uint size, LoadingOperation operation, long operationOffset, long operationTotal)
        {
            try
            {
                // This is the same as the plain log read except that 3000 is passed to ReadLog
                // here instead of 1000.
                byte[] data = LegacyManager.ReadLog((int)size, (int)offset, CurrentSlaveIdResponse.SlaveAddress, 3000, operation, operationOffset, operationTotal);
                return (data != null ? null : ApplicaStrings.CommunicationError, data);
            }
            catch (Exception)
            {
                return (ApplicaStrings.LogFileError, null);
            }
        }

        #endregion Public Methods
    }
}
