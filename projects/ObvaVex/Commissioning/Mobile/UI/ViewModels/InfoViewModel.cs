/*
 * Builds the two lists behind an info screen, application details and connected-device details,
 * and exposes commands to switch between them, export the device list and upload a diagnostic log.
 * The constructor fills both collections through AddInfo, which drops rows with no usable content,
 * and starts a background loop that keeps the device date row ticking until that row is removed.
 * Each row is an InfoAdapter whose Value raises change notification, so the loop can update the
 * text in place. The two export commands run their work behind a loading overlay via
 * LoadingService.
 */
using ObvaVex.Commissioning.Mobile.Modbus;
using ObvaVex.Commissioning.Mobile.Resources;
using ObvaVex.Commissioning.Mobile.Services;
using ObvaVex.Commissioning.Mobile.Services.Contracts;
using ObvaVex.Commissioning.Mobile.Utils;
using ObvaVex.Commissioning.Mobile.ViewModels;
using ObvaVex.Commissioning.Mobile.ViewModels.BaseClasses;
using ObvaVex.Commissioning.Mobile.ViewModels.DataModel;
using ObvaVex.Commissioning.Resources;
using ObvaVex.Commissioning.Services.Contracts;
using ObvaVex.Commissioning.Utils;
using ObvaVex.Commissioning.ViewModels;
using ObvaVex.Components;
using ObvaVex.Components.Commands;
using ObvaVex.Components.Services;
using ObvaVex.Components.ViewModels;
using ObvaVex.Mobile.Contracts;
using ObvaVex.Targeting;
using ObvaVex.Utils;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Input;
using Xamarin.Forms;

namespace ObvaVex.Commissioning.Mobile.UI.ViewModels
{
    public class InfoViewModel : BaseMobileNavigableViewModel
    {
        private ICommand? cmdChangePage;
        private ICommand? cmdExportInfos;
        private ICommand? cmdExportDiagnostic;
        /// <summary>
        /// Set for the whole diagnostic upload so that a second tap while one is running returns at
        /// once.
        /// </summary>
        private bool isAlreadyExporting = false;
        /// <summary>
        /// Plain auto-property with no change notification; OnChangePage raises the derived
        /// selection flags after setting it.
        /// </summary>
        public int PageIndex { get; set; }

        /// <summary>
        /// INDICE PAGINA INFO APPLICAZIONE
        /// </summary>
        public int AppPageIndex => 0;

        /// <summary>
        /// INDICE PAGINA INFO DISPOSITIVO
        /// </summary>
        public int DevicePageIndex => 1;

        /// <summary>
        /// Computed on each read and never announced here, so it reflects the rows present when the
        /// binding reads it.
        /// </summary>
        public bool IsDeviceInfoVisible => DeviceInfos.Count > 0;

        public bool IsApplicaInfoSelected => PageIndex == AppPageIndex;

        public bool IsDeviceInfoSelected => PageIndex == DevicePageIndex;

        /// <summary>
        /// Device clock value read once from the device, then advanced by the date loop itself;
        /// null until read, and stays null if parsing fails.
        /// </summary>
        private DateTime? DeviceDateTime { get; set; }

        /// <summary>
        /// INFORMAZIONI APPLICAZIONE
        /// </summary>
        public ObservableCollection<InfoAdapter> ApplicaInfos { get; set; } = new ObservableCollection<InfoAdapter>();

        /// <summary>
        /// INFORMAZIONI DISPOSITIVO
        /// </summary>
        public ObservableCollection<InfoAdapter> DeviceInfos { get; set; } = new ObservableCollection<InfoAdapter>();

        /// <summary>
        /// COMANDO CAMBIO PAGINA
        /// </summary>
        public ICommand ChangePage => cmdChangePage ?? (cmdChangePage = new DelegateCommand<int>(OnChangePage));

        /// <summary>
        /// Each command is created on first access and then reused.
        /// </summary>
        public ICommand ExportInfos => cmdExportInfos ?? (cmdExportInfos = new DelegateCommand(OnExportInfos));

        public ICommand ExportDiagnostic => cmdExportDiagnostic ?? (cmdExportDiagnostic = new DelegateCommand(OnExportDiagnostic));

        public InfoViewModel()
        {
            // Each call keeps the row only if AddInfo accepts it, so missing or blank values
            // simply leave no row. Several rows share the DeviceName label and each is kept
            // independently.
            AddDeviceInfo(ApplicaStrings.Plant, MobileWorkspace.ArmillaPlant);
            AddDeviceInfo(ApplicaStrings.DeviceName, MobileWorkspace.ArmillaDeviceName);
            AddDeviceInfo(ApplicaStrings.DeviceName, MobileWorkspace.PgdxDeviceName);
            AddDeviceInfo(ApplicaStrings.DeviceName, MobileWorkspace.BleDeviceName);
            AddDeviceInfo(ApplicaStrings.SerialNumberAcu, MobileWorkspace.DeviceInfo?.SerialNumber);
            AddDeviceInfo(ApplicaStrings.OemField + " 1", MobileWorkspace.TargetOemInfo.OemField1);
            AddDeviceInfo(ApplicaStrings.OemField + " 2", MobileWorkspace.TargetOemInfo.OemField2);
            AddDeviceInfo(ApplicaStrings.OemField + " 3", MobileWorkspace.TargetOemInfo.OemField3);
            AddDeviceInfo(ApplicaStrings.BootVersion, MobileWorkspace.DeviceInfo?.BootloaderVersion);
            AddDeviceInfo(ApplicaStrings.AFirmwareVersion, MobileWorkspace.DeviceInfo?.FirmwareVersion);
            // The label depends on the firmware field: blank firmware shows the project version as
            // plain Version, otherwise as the second firmware version.
            AddDeviceInfo(string.IsNullOrWhiteSpace(MobileWorkspace.DeviceInfo?.FirmwareVersion) ? ApplicaStrings.Version : ApplicaStrings.BFirmwareVersion, MobileWorkspace.ProjectVersion);
            // OV_MachineCode is used when OV_OemID is valid, otherwise MachineCode; OnExportInfos
            // makes the same choice.
            AddDeviceInfo(ApplicaStrings.MachineType, MobileWorkspace.TargetOemInfo.OV_OemID.IsValid() ? MobileWorkspace.TargetOemInfo.OV_MachineCode : MobileWorkspace.TargetOemInfo.MachineCode);
            AddDeviceInfo(ApplicaStrings.MeaningfulName, MobileWorkspace.ProductManifest?.PackageMeaningufulName);
            AddDeviceInfo(ApplicaStrings.BLEManufacturer, MobileWorkspace.BLEDeviceInformation?.ManufacturerNameString);
            AddDeviceInfo(ApplicaStrings.BLEModel, MobileWorkspace.BLEDeviceInformation?.ModelNumberString);
            AddDeviceInfo(ApplicaStrings.BLESerial, MobileWorkspace.BLEDeviceInformation?.SerialNumberString);
            AddDeviceInfo(ApplicaStrings.BLEHardware, MobileWorkspace.BLEDeviceInformation?.HardwareRevisionString);
            AddDeviceInfo(ApplicaStrings.BLEFirmware, MobileWorkspace.BLEDeviceInformation?.FirmwareRevisionString);
            // A production date equal to either minimum value becomes null and its row is dropped.
            AddDeviceInfo(ApplicaStrings.ProductionDate, (MobileWorkspace.TargetOemInfo.ProductionDate != DateTime.MinValue && MobileWorkspace.TargetOemInfo.ProductionDate != DateAndTime.MinValue) ? MobileWorkspace.TargetOemInfo.ProductionDate.ToString("g", System.Globalization.CultureInfo.DefaultThreadCurrentUICulture) : null);
            AddDeviceInfo(ApplicaStrings.DeviceDate, ApplicaStrings.Loading);
            // The placeholder row is found by its label; if no row has it, this is null and the
            // loop below never runs.
            InfoAdapter? infoDateAdapter = DeviceInfos.FirstOrDefault(info => info.Name == ApplicaStrings.DeviceDate);
            Task.Run(async () => 
            {
                // Mostra l'orario corrente da interfaccia
                while (infoDateAdapter != null && (DeviceInfos?.Contains(infoDateAdapter) ?? false))
                {
                    // When the active profile can supply the time, the row shows that live value,
                    // refreshed every 250 ms, and the one-off device read below is skipped.
                    if (MobileWorkspace.CanGetTime(MobileWorkspace.ActiveProfile))
                    {
                        infoDateAdapter.Value = MobileWorkspace.GetDate(MobileWorkspace.ActiveProfile)?.ToString(DateUtils.DateTimeFormat);
                        await Task.Delay(250);
                        continue;
                    }

                    // Ottiene una volta l'orario del dispositivo
                    if (DeviceDateTime == null)
                    {
                        ModbusDateTimeResponse? cmd69response = null;
                        // Asks the device for its time, using slave address 1 when no slave-id
                        // response is known.
                        await TaskUtils.DoAction(() => cmd69response = MobileWorkspace.GetTime(MobileWorkspace.CurrentSlaveIdResponse?.SlaveAddress ?? 1));

                        // Takes ByteCount bytes starting at offset 3 of the response frame, turns
                        // each byte into one char and parses the text as a date; a missing
                        // response or unparsable text leaves null.
                        DeviceDateTime = DateTime.TryParse(new string(cmd69response?.MessageFrame.Slice(3, cmd69response.ByteCount).Select(b => (char)b).ToArray()), out System.DateTime dt) ? dt : null;
                        // With no device date the row is removed, on the UI thread that the bound
                        // collection belongs to, so the loop condition fails on its next check and
                        // the background task ends. Removing it also hides the "Loading" placeholder.
                        if (DeviceDateTime == null) await IoC.Instance.Resolve<IDispatcherService>().ExecuteOnUiThread(() => { DeviceInfos.Remove(infoDateAdapter); });
                    }

                    // Incrementa manualmente l'orario, visto che il dispositivo non aggiorna l'orario interno dal momento 
                    // in cui viene impostata; questo è corretto, l'orario deve rimanere fisso all'orario dell'invio.
                    infoDateAdapter.Value = DeviceDateTime?.ToString(DateUtils.DateTimeFormat);
                    // Adds the 250 ms delay by hand, so four passes move, for example, 10:00:00 to
                    // 10:00:01. Time spent outside the delay is not counted, so the shown time can
                    // lag the real elapsed time.
                    DeviceDateTime = DeviceDateTime?.AddSeconds(0.25);
                    await Task.Delay(250);
                }
            });

            // The signature row is added only when workspace data is loaded and the user is a
            // developer; Item1 picks signed or unsigned, Item2 is appended when signed.
            if (MobileWorkspace.DataLoaded && MobileWorkspace.IsDeveloperUser)
            {
                var signature = MobileWorkspace.IsSigned();
                AddDeviceInfo(ComponentsStrings.Signature, signature.Item1 ? $"{ApplicaStrings.Signed} - {signature.Item2}" : ApplicaStrings.Unsigned);
            }

            if (!string.IsNullOrWhiteSpace(ApplicationConstants.InfoPageLogo))
            {
                // The logo row carries the image path; its fixed name and value strings satisfy
                // AddInfo.
                AddApplicationInfo(ApplicaStrings.Name, ApplicaStrings.Value, image: ApplicationConstants.InfoPageLogo);
            }
            AddApplicationInfo(ApplicaStrings.Version, IoC.Instance.Resolve<IPlatformService>().AssemblyVersion);
            // The WebView row is added on the UI thread and this call is not awaited, so its place
            // relative to the rows added below depends on when the dispatcher runs it. The row
            // appears only when both name and version are known.
            IoC.Instance.Resolve<IDispatcherService>().ExecuteOnUiThread(() =>
            {
                WebViewInfo? webViewInfo = IoC.Instance.Resolve<IWebViewInfo>()?.GetCurrent();
                if (webViewInfo?.Name != null && webViewInfo?.Version != null)
                {
                    AddApplicationInfo("WebView", $"{webViewInfo?.Name} ({webViewInfo?.Version})");
                }
            });
            AddApplicationInfo(ApplicaStrings.Device, IoC.Instance.Resolve<IIdiomService>()?.GetTargetIdiom().ToString());
            // Kept despite its empty value because it has a click action, which AddInfo accepts in
            // place of a value.
            AddApplicationInfo(ComponentsStrings.Credits, string.Empty, () => IoC.Instance.Resolve<CreditsViewModel>()?.Appear());
            if (ApplicationConstants.AdditionalInfos.Count > 0)
            {
                // Titles and descriptions are functions, so each is read again when the row is
                // added and when it is clicked.
                foreach ((Func<string> Title, Func<string> Description, List<(Func<string> MenuItem, Action<object> Action)?> menuActions) in ApplicationConstants.AdditionalInfos)
                {
                    // An entry is added only when both title and description currently have text;
                    // the description is shown in an information popup on click.
                    if (!string.IsNullOrWhiteSpace(Title.Invoke()) && !string.IsNullOrWhiteSpace(Description.Invoke()))
                    {
                        AddApplicationInfo(Title.Invoke(), string.Empty, () => TaskUtils.DoAction(() => IoC.Instance.Resolve<IPopupService>().ShowMessage(new DialogMessageSettings(Description.Invoke(), Title.Invoke(), DialogMessageType.Information))), menuActions);
                    }
                }
            }
            // Starts on the application page and sets its title.
            OnChangePage(AppPageIndex);
        }

        /// <summary>
        /// Any index other than DevicePageIndex gets the application title, while PageIndex stores
        /// the index as given.
        /// </summary>
        public void OnChangePage(int index)
        {
            PageTitle = index == DevicePageIndex ? ApplicaStrings.DeviceInfo : ApplicaStrings.ApplicationInfo;
            PageIndex = index;
            OnPropertyChanged(nameof(IsApplicaInfoSelected));
            OnPropertyChanged(nameof(IsDeviceInfoSelected));
        }

        private void AddDeviceInfo(string key, string? value, Action? onClick = null, List<(Func<string> MenuItem, Action<object> Action)?>? menuActions = null)
        {
            AddInfo(DeviceInfos, key, value, onClick, menuActions);
        }

        private void AddApplicationInfo(string key, string value, Action? onClick = null, List<(Func<string> MenuItem, Action<object>)?>? menuActions = null, string? image = null)
        {
            AddInfo(ApplicaInfos, key, value, onClick, menuActions, image);
        }

        /// <summary>
        /// A row is added only when the key has text and there is either a non-blank value or a
        /// click action; anything else is dropped without notice.
        /// </summary>
        private void AddInfo(ObservableCollection<InfoAdapter> collection, string key, string? value, Action? onClick, List<(Func<string> MenuItem, Action<object> Action)?>? menuActions, string? image = null)
        {
            if (!string.IsNullOrWhiteSpace(key) && (!string.IsNullOrWhiteSpace(value) || onClick != null))
            {
                 collection.Add(new InfoAdapter(key, value, onClick, menuActions, image));
            }
        }

        /// <summary>
        /// Runs entirely on a background task: exports the current device rows behind a loading
        /// overlay, records the analytics event, and, if a file was produced, asks the user how to
        /// deliver it.
        /// </summary>
        private void OnExportInfos()
        {
            Task.Run(async () =>
            {
                bool positionSet = false;
                string path = null;
                LoadingOperation loadingOperation = new LoadingOperation(ApplicaStrings.PleaseWait, ApplicaStrings.Loading);
                await LoadingService.ExecuteOperationAsync(loadingOperation, async () => 
                {
                    (path, positionSet) = await MobileWorkspace.ExportDeviceInfo(DeviceInfos.ToList());
                });
                var firebase = IoC.Instance.Resolve<IFirebaseAnalyticsService>();
                // Logged whether or not the export produced a file.
                firebase.PutString("pribero_InfoExport_position", positionSet.ToString());
                firebase.LogEvent("Action_InfoExport");
                // A blank path means no file was produced, so no delivery popup is shown.
                if (string.IsNullOrWhiteSpace(path)) { return; }
                await Task.Delay(500);
                (string NisPath, ExportType Type, (DateTime From, DateTime To)?)? result = await IoC.Instance.Resolve<IPopupService>().ShowExport(new ExportRequest());
                // A null result means the popup closed without a choice.
                if (result == null) { return; }

                string machineName = !string.IsNullOrWhiteSpace(MobileWorkspace.MenuTitle) ? MobileWorkspace.MenuTitle : ApplicaStrings.NamelessDevice;
                string machineCode = (MobileWorkspace.TargetOemInfo.OV_OemID.IsValid()) ? MobileWorkspace.TargetOemInfo.OV_MachineCode : MobileWorkspace.TargetOemInfo.MachineCode;
                string version = MobileWorkspace.Workspace.Info?.Version;
                switch (result?.Type)
                {
                    case ExportType.SendEmail:
                        // Yields, for example, "<subject> Pump A [X12 v1.4]", with the
                        // nameless-device text when MenuTitle is blank.
                        string subject = $"{ApplicaStrings.DataExportMailSubject} {machineName} [{machineCode} v{version}]";
                        MobileWorkspace.SendAttachmentsViaMail(subject, new string[] { path });
                        break;
                    case ExportType.ShareWith:
                        (IoC.Instance.Resolve<IDialogService>() as MobileDialogService).SaveFile(new string[] { path });
                        break;
                }
            });
        }

        /// <summary>
        /// async void event handler; the flag makes repeated taps during an upload return early. It
        /// is cleared only after the loading operation finishes.
        /// </summary>
        private async void OnExportDiagnostic()
        {
            if (isAlreadyExporting) return;
            IoC.Instance.Resolve<IFirebaseAnalyticsService>().LogEvent("Action_DiagnosticExport");
            LoadingOperation loadingOperation = new LoadingOperation(ApplicaStrings.PleaseWait, ApplicaStrings.Loading);
            isAlreadyExporting = true;
            await LoadingService.ExecuteOperationAsync(loadingOperation, async () => 
            {
                // Uploads only when a connection is available, otherwise shows an information
                // message instead.
                if (await PlatformService.IsConnectedAsync())
                {
                    await MobileWorkspace.UploadDiagnosticLog();
                }
                else
                {
                    DialogService.ShowMessage(new DialogMessageSettings(CommissioningStrings.PleaseCheckYourInternetConnection, DialogMessageType.Information));
                }
            });
            isAlreadyExporting = false;
        }

        /// <summary>
        /// One label/value row of either list, optionally with an image, a click action and a menu
        /// of named actions.
        /// </summary>
        public class InfoAdapter : BaseViewModel
        {
            private string value;

            public string Name { get; }

            public string Value
            {
                get => value;
                // SetProperty raises change notification, which lets the background date loop
                // refresh the displayed value.
                set => SetProperty(ref this.value, value);
            }

            public string Image { get; }

            public bool ShowImage => !string.IsNullOrWhiteSpace(Image);

            public Action OnClick { get; }
            public Dictionary<string, Action<object>> MenuActions { get; }
            /// <summary>
            /// True once at least one menu action exists; MenuActions is never null because the
            /// constructor falls back to an empty dictionary.
            /// </summary>
            public bool ShowMenu => MenuActions.Count > 0;

            public InfoAdapter(string name, string value, Action onClick, List<(Func<string> MenuItem, Action<object> Action)?>? menuActions, string? image = null)
            {
                Name = name;
                Value = value;
                Image = image;
                OnClick = onClick;
                // Menu titles are evaluated once here and become the dictionary keys; ToDictionary
                // throws if two entries produce the same title or a title is null.
                MenuActions = menuActions?.ToDictionary(item => item?.MenuItem?.Invoke(), item => item?.Action) ?? new Dictionary<string, Action<object>>();
            }
        }
    }
}
