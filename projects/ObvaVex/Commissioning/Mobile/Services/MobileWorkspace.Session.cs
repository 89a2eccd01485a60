using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using ObvaVex.Commissioning.BusinessModels;
using ObvaVex.Commissioning.DataModels;
using ObvaVex.Commissioning.Mobile.Modbus;
using ObvaVex.Commissioning.Mobile.Resources;
using ObvaVex.Commissioning.Mobile.Services.Contracts;
using ObvaVex.Commissioning.Mobile.UI.ViewModels;
using ObvaVex.Commissioning.Mobile.Utils;
using ObvaVex.Commissioning.Mobile.ViewModels.DataModel;
using ObvaVex.Commissioning.ViewModels;
using ObvaVex.Communication;
using ObvaVex.Components.Services;
using ObvaVex.Data.DataModels;
using ObvaVex.Targeting;
using ObvaVex.Targeting.BusinessModels;
using ObvaVex.Utils;

namespace ObvaVex.Commissioning.Mobile.Services
{
    /// <summary>
    /// The session with the device: connecting through a local link or the cloud, the workspace built from
    /// what the device reports, its monitoring and the writes of edited values.
    /// </summary>
    public partial class MobileWorkspace
    {
        #region Constants

        /// <summary>
        /// The name of the profile parameter that holds the device's clock.
        /// </summary>
        public const string ClockParameterName = "Clock";

        /// <summary>
        /// The application-info block of an application file: its project-info.xml.
        /// </summary>
        private const int ProjectInfoBlockCode = 953, ProjectInfoBlockSubcode = 10;

        #endregion
        #region Attributes

        private bool isFirstFWNotify = true;
        private string menuTitle;
        private string menuSubTitle;
        private bool firstMonitoringCompleted;
        private CancellationTokenSource session;
        private readonly Dictionary<string, CommMasterTypes.ParameterDefinition> definitions = new Dictionary<string, CommMasterTypes.ParameterDefinition>();

        #endregion
        #region Events

        /// <summary>
        /// Occurs when a workspace has been loaded.
        /// </summary>
        public event EventHandler LoadCompleted;

        /// <summary>
        /// Occurs when the session has been closed.
        /// </summary>
        public event EventHandler Disconnected;

        /// <summary>
        /// Occurs when the menu title changes.
        /// </summary>
        public event EventHandler MenuTitleChanged;

        /// <summary>
        /// Occurs when the menu subtitle changes.
        /// </summary>
        public event EventHandler MenuSubTitleChanged;

        /// <summary>
        /// Occurs when the news feed has been updated.
        /// </summary>
        public event EventHandler HasNewsChanged;

        #endregion
        #region Properties

        /// <summary>
        /// Gets or sets the side menu's title.
        /// </summary>
        public string MenuTitle
        {
            get => menuTitle;
            set
            {
                if (SetProperty(ref menuTitle, value))
                    MenuTitleChanged?.Invoke(this, EventArgs.Empty);
            }
        }

        /// <summary>
        /// Gets or sets the side menu's subtitle.
        /// </summary>
        public string MenuSubTitle
        {
            get => menuSubTitle;
            set
            {
                if (SetProperty(ref menuSubTitle, value))
                    MenuSubTitleChanged?.Invoke(this, EventArgs.Empty);
            }
        }

        /// <summary>
        /// Gets whether a workspace is loaded.
        /// </summary>
        public bool DataLoaded { get; private set; }

        /// <summary>
        /// Gets whether every parameter has been read from the device once.
        /// </summary>
        public bool FirstMonitoringCompleted { get => firstMonitoringCompleted; private set => SetProperty(ref firstMonitoringCompleted, value); }

        /// <summary>
        /// Gets or sets the kind of device connected.
        /// </summary>
        public DeviceType ConnectedDeviceType { get; set; }

        /// <summary>
        /// Gets whether the device is one of the legacy kinds.
        /// </summary>
        public bool LegacyTarget => ConnectedDeviceType == DeviceType.Legacy1 || ConnectedDeviceType == DeviceType.Legacy2_iM;

        /// <summary>
        /// Gets whether the device can still be reached.
        /// </summary>
        public bool IsConnectionAlive => CurrentTarget?.OnLine == true || (ConnectionType == ConnectionType.Remote && DataLoaded);

        /// <summary>
        /// Gets whether the package holds web displays for the device.
        /// </summary>
        public bool IsDynamicUIAvailable => DataLoaded && File.Exists(PathUtils.Combine(Paths?.WebFolder ?? string.Empty, "index.html"));

        /// <summary>
        /// Gets whether the device has values a configuration can hold.
        /// </summary>
        public bool IsConfigurationAvailable => DataLoaded && ActiveProfile.Parameters.Any(p => !p.ReadOnly);

        /// <summary>
        /// Gets whether the device's configuration can be copied to another device.
        /// </summary>
        public bool IsCloneAvailable => IsConfigurationAvailable && CurrentTarget?.OnLine == true;

        /// <summary>
        /// Gets whether the package holds manuals.
        /// </summary>
        public bool IsManualAvailable => Directory.Exists(Paths?.DocumentsFolder) && Directory.EnumerateFileSystemEntries(Paths.DocumentsFolder).Any();

        /// <summary>
        /// Gets or sets whether the NFC write notice has not been shown in this session.
        /// </summary>
        public bool IsFirstTimeNFCWriteNotify { get; set; } = true;

        /// <summary>
        /// Gets the name of the Bluetooth device connected, or null.
        /// </summary>
        public string BleDeviceName { get; private set; }

        /// <summary>
        /// Gets the Device Information the Bluetooth device reports, or null.
        /// </summary>
        public BleDeviceInformation BLEDeviceInformation { get; private set; }

        /// <summary>
        /// Gets the name of the Wi-Fi device connected, or null.
        /// </summary>
        public string PgdxDeviceName { get; private set; }

        /// <summary>
        /// Gets the cloud plant of the device connected remotely, or null.
        /// </summary>
        public string ArmillaPlant { get; private set; }

        /// <summary>
        /// Gets the cloud name of the device connected remotely, or null.
        /// </summary>
        public string ArmillaDeviceName { get; private set; }

        /// <summary>
        /// Gets the version of the package's project.
        /// </summary>
        public string ProjectVersion => Paths?.ProjectVersion;

        /// <summary>
        /// Gets the package's manifest, or null.
        /// </summary>
        public ProductManifest ProductManifest { get; private set; }

        /// <summary>
        /// Gets the package's setup wizard, or null.
        /// </summary>
        public Wizard Wizard { get; private set; }

        /// <summary>
        /// Gets why the wizard could not be read, or null.
        /// </summary>
        public string ErrorWizard { get; private set; }

        /// <summary>
        /// Gets the texts of the language the program shows, or null.
        /// </summary>
        public Language ActiveLanguage { get; private set; }

        /// <summary>
        /// Gets the alarm names of a legacy device, by code.
        /// </summary>
        public Dictionary<string, string> LegacyAlarmsName { get; } = new Dictionary<string, string>();

        /// <summary>
        /// Gets or sets the background color the web displays asked for.
        /// </summary>
        public string UIBackgroundColor { get; set; }

        /// <summary>
        /// Gets the id of this installation of the program.
        /// </summary>
        public string DEV_GUID
        {
            get
            {
                if (!RegistryService.TryGetValue("DEV_GUID", out string id) || string.IsNullOrEmpty(id))
                    RegistryService.TrySetValue("DEV_GUID", id = Guid.NewGuid().ToString());
                return id;
            }
        }

        /// <summary>
        /// Gets the folder of the saved configurations.
        /// </summary>
        public string ConfigurationsFolder => PathUtils.Combine(CommissioningConstants.ApplicationDataDir, "Configurations");

        /// <summary>
        /// Gets the service that runs long operations.
        /// </summary>
        public ILoadingService LoadingService => IoC.Instance.Resolve<ILoadingService>();

        /// <summary>
        /// Gets the service that shows dialogs.
        /// </summary>
        public IDialogService DialogService => IoC.Instance.Resolve<IDialogService>();

        /// <summary>
        /// Gets the platform's facts.
        /// </summary>
        public IPlatformService PlatformService => IoC.Instance.Resolve<IPlatformService>();

        #endregion
        #region Connection

        /// <summary>
        /// Connects to a device through a local link and loads its workspace.
        /// </summary>
        /// <param name="device">Wi-Fi: the host, "host:port" or "name (IP)"; cable: the serial port; Bluetooth: the device's id. Null for the link's default device.</param>
        public async Task ConnectLocal(ConnectionType type, string device, LoadingOperation operation)
        {
            await Close(false);
            var target = new RuntimeTarget(device == null ? "PC-Simulator" : device);
            switch (type)
            {
                case ConnectionType.Bluetooth:
                    target.CommunicationType = CommMasterTypes.CommTypes.Bluetooth;
                    if (Guid.TryParse(device, out var guid))
                        target.BluetoothDeviceGuid = guid;
                    break;
                case ConnectionType.Serial:
                case ConnectionType.Usb:
                    target.CommunicationType = type == ConnectionType.Usb ? CommMasterTypes.CommTypes.Usb : CommMasterTypes.CommTypes.Serial;
                    target.SerialCOMPort = device ?? target.FirstAvailableSerialCOMPort;
                    break;
                default:
                    var separator = device?.LastIndexOf(':') ?? -1;
                    if (separator > 0 && int.TryParse(device.Substring(separator + 1), out int port))
                    {
                        target.HostIP = device.Substring(0, separator);
                        target.HostPort = port;
                    }
                    else if (device != null)
                        target.HostIP = device;
                    break;
            }

            if (operation?.IsCanceled == true || !await Task.Run(() => target.Connect()))
                return;

            CurrentTarget = target;
            ConnectionType = type;
            BleDeviceName = type == ConnectionType.Bluetooth ? target.Name : null;
            PgdxDeviceName = type == ConnectionType.Http || type == ConnectionType.Modbus ? target.Name : null;
            RegistryService.TrySetValue("AutoConnectType", type);
            // The device reached, so the next start connects to it again.
            RegistryService.TrySetValue("AutoConnectDevice", device ?? (type == ConnectionType.Bluetooth ? ((CommMaster)target.Master).BLEConfiguration.DeviceGuid.ToString()
                : target.CommunicationType == CommMasterTypes.CommTypes.TCP ? $"{target.HostIP}:{target.HostPort}" : target.SerialCOMPort));
            await LoadWorkspaceFromTarget(operation);
        }

        /// <summary>
        /// Loads the workspace of a device connected remotely, from the cloud's description of it and the last values
        /// of its metrics, read from the cloud with the token and tenant given.
        /// </summary>
        public async Task LoadWorkspaceArmilla(string oemId, string productId, string productVersion, string machineCode, ParameterInfo[] parameters, LanguageData[] languages,
            string token, string tenant, string username, string password, string plantId, string deviceId, LoadingOperation operation)
        {
            var values = new Dictionary<string, string>();
            using (var response = await Armilla.ArmillaAPI.GetMetrics(token, tenant, plantId, deviceId))
                if (response.IsSuccessStatusCode)
                    foreach (var metric in Newtonsoft.Json.JsonConvert.DeserializeObject<Armilla.CustomResponse<Armilla.Metric>>(await response.Content.ReadAsStringAsync()).Resources)
                        values[metric.ID.TrimStart('@')] = metric.Value;
            await Close(false);
            ConnectionType = ConnectionType.Remote;
            ArmillaPlant = plantId;
            ArmillaDeviceName = deviceId;
            DeviceInfo = new DeviceInformation { SerialNumber = deviceId };
            CurrentCommissioningInfo = new CommissioningInfo { Parameters = parameters };
            Workspace.Labels.Languages = languages ?? new LanguageData[0];
            LoadWorkspace(new WorkspacePathsProvider(oemId, productId, productVersion), parameters.Select(p =>
            {
                var data = Define(p.Name, p.Description, p.DataKind, p.ReadOnly, p.Min, p.Max, p.UomSymbol);
                data.Value = data.OldValue = values.GetValueOrDefault(p.Name, string.Empty);
                return data;
            }), operation);
            MenuSubTitle = deviceId;
            FirstMonitoringCompleted = true;
            LoadCompleted?.Invoke(this, EventArgs.Empty);
        }

        /// <summary>
        /// Closes the session: stops the monitoring, disconnects the device and drops the workspace.
        /// </summary>
        /// <param name="notify">True when the user leaves the device, so the menu and the screens follow; false to close silently before another device is loaded.</param>
        public Task Close(bool notify)
        {
            session?.Cancel();
            session = null;
            var target = CurrentTarget;
            CurrentTarget = null;
            return Task.Run(() =>
            {
                target?.Disconnect();
                DataLoaded = false;
                isFirstFWNotify = true;
                FirstMonitoringCompleted = false;
                ConnectionType = ConnectionType.None;
                ConnectedDeviceType = DeviceType.UNKNOWN;
                DeviceInfo = null;
                ApplicationInfo = null;
                datalogs = null;
                BleDeviceName = PgdxDeviceName = ArmillaPlant = ArmillaDeviceName = null;
                Workspace = new Workspace();
                CurrentCommissioningInfo = new CommissioningInfo();
                ActiveProfile = WorkspaceManagerViewModel.NoProfile;
                VisibleParameters.Clear();
                AvailableTags.Clear();
                activeAlarms.Clear();
                alarmsHistory.Clear();
                definitions.Clear();
                if (!notify)
                    return;
                MenuTitle = MenuSubTitle = null;
                Disconnected?.Invoke(this, EventArgs.Empty);
            });
        }

        /// <summary>
        /// Tells the menu that the news feed has been updated.
        /// </summary>
        public void NotifyNewsChanged() => HasNewsChanged?.Invoke(this, EventArgs.Empty);

        /// <summary>
        /// Builds the workspace from what the connected device reports: identity, versions, OEM info,
        /// application, parameters and alarms; then starts monitoring it.
        /// </summary>
        private async Task LoadWorkspaceFromTarget(LoadingOperation operation)
        {
            var master = CurrentTarget.Master;
            ConnectedDeviceType = Enum.TryParse(CurrentTarget.DevFamily, out DeviceType family) ? family : DeviceType.UNKNOWN;
            DeviceInfo = new DeviceInformation { SerialNumber = CurrentTarget.DevUniqueID, BootloaderVersion = CurrentTarget.DevBootVer, FirmwareVersion = CurrentTarget.DevFwVer };
            CurrentSlaveIdResponse = CurrentSlaveIdResponse.Read(master);
            TargetOemInfo.UpdateOemInfo();
            ApplicationInfo = ReadApplicationInfo();
            master.GetParameterDefinitions(out var parameters);
            foreach (var definition in parameters ?? new CommMasterTypes.ParameterDefinition[0])
                definitions[definition.Name] = definition;
            CurrentCommissioningInfo = new CommissioningInfo
            {
                Communication = master,
                Parameters = definitions.Values.Select(d => new ParameterInfo { Name = d.Name, Description = d.Description, DataKind = KindOf(d), ReadOnly = d.ReadOnly, Min = d.Min, Max = d.Max, UomSymbol = d.Unit, Address = d.Address }).ToList(),
            };

            var oemId = TargetOemInfo.OV_OemID.IsValid() ? TargetOemInfo.OV_OemID : TargetOemInfo.OemID;
            var machineCode = TargetOemInfo.OV_OemID.IsValid() ? TargetOemInfo.OV_MachineCode : TargetOemInfo.MachineCode;
            // A device with no OEM info or application info is known by its family and firmware version.
            var paths = new WorkspacePathsProvider(oemId.ToString(), string.IsNullOrEmpty(machineCode) ? CurrentTarget.DevFamily : machineCode, ApplicationInfo?.Version ?? CurrentTarget.DevFwVer);
            // The device's package is the phone's, else the content manager's, downloaded as the update check does.
            if (!File.Exists(paths.PackageInfoFilePath))
            {
                string token = await GetToken() ?? await ArmillaLogin(RegistryService, PlatformService, operation, ApplicationConstants.ArmillaDefaultTenant,
                    ApplicationConstants.ArmillaDefaultUsername, ApplicationConstants.ArmillaDefaultPassword, true);
                RegistryService.TryGetValue("ContentEnvironment", out string environment);
                RegistryService.TryGetValue("ContentTenant", out string tenant, ApplicationConstants.ArmillaDefaultTenant);
                await WorkspacePackageProvider.EnsureWorkspacePackage(PlatformService, paths, operation, false, ApplicationUtils.GetDeviceIdiom(), CustomGetCategoryTargetToDownload(),
                    CustomGetCategoriesToDownload(), CustomGetLanguagesToDownload(), environment, tenant, token);
            }
            LoadWorkspace(paths, definitions.Values.Select(d =>
            {
                var data = Define(d.Name, d.Description, KindOf(d), d.ReadOnly, d.Min, d.Max, d.Unit);
                data.Attributes.AddRange(d.Attributes?.Select(Enum.Parse<ParameterAttributes>) ?? Enumerable.Empty<ParameterAttributes>());
                data.Watch = new Watch(KindOf(d) == DataKind.String ? d.Size : int.MaxValue, () => ReadValue(d));
                return data;
            }), operation);
            master.GetAlarmNames(out var alarms);
            Workspace.Alarms = alarms?.Select(a => new Variable { Name = a.Value, Description = a.Value, Value = a.Key.ToString(CultureInfo.InvariantCulture) }).ToList() ?? Workspace.Alarms;
            RefreshAlarms();
            MenuTitle = CurrentTarget.Name;
            StartMonitoring();
            LoadCompleted?.Invoke(this, EventArgs.Empty);
        }

        /// <summary>
        /// Sets up the workspace of parameters, its package's paths, manifest, wizard and texts.
        /// </summary>
        private void LoadWorkspace(WorkspacePathsProvider paths, IEnumerable<ParameterData> parameters, LoadingOperation operation)
        {
            LoadingOperation = operation;
            Paths = paths;
            ProductManifest = ProductManifest.Load(paths.ManifestFilePath);
            Workspace.Info = ApplicationInfo ?? new CloudProjectInfo { Name = paths.ProductId, Version = paths.ProjectVersion };
            Workspace.Parameters = parameters.ToList();
            if (File.Exists(paths.WizardPath))
            {
                try
                {
                    Wizard = Wizard.Load(paths.WizardPath);
                    ErrorWizard = null;
                }
                catch (Exception ex) when (ex is IOException || ex is InvalidOperationException)
                {
                    Wizard = null;
                    ErrorWizard = ex.Message;
                }
            }
            var language = Workspace.Labels.Languages?.FirstOrDefault(l => l.Name == CultureInfo.CurrentUICulture.Name) ?? Workspace.Labels.Languages?.FirstOrDefault();
            ActiveLanguage = language == null ? null : Language.Parse(language);

            var profile = new ProfileData { Name = ApplicationInfo?.Name ?? paths.ProductId };
            profile.ProfileParameters.AddRange(Workspace.Parameters.Select(p => new ProfileParameter(p)));
            Workspace.Profiles = new List<ProfileData> { profile };
            foreach (var parameter in profile.ProfileParameters)
                parameter.PropertyChanged += Parameter_PropertyChanged;
            ActiveProfile = new Profile(profile.Name, profile.ProfileParameters);
            DataLoaded = true;
            _ = ProcessParametersOperation(WorkspaceContext.ShowOnShortcuts);
        }

        /// <summary>
        /// Creates a parameter of the workspace.
        /// </summary>
        private static ParameterData Define(string name, string description, DataKind kind, bool readOnly, string min, string max, string unit)
        {
            return new ParameterData(name)
            {
                Description = description,
                DataKind = kind,
                ReadOnly = readOnly,
                Min = string.IsNullOrEmpty(min) ? null : new Variable { Value = min },
                Max = string.IsNullOrEmpty(max) ? null : new Variable { Value = max },
                Unit = string.IsNullOrEmpty(unit) ? null : new UnitOfMeasure(unit),
            };
        }

        /// <summary>
        /// Reads the application's project info from the device, or null when it holds none.
        /// </summary>
        private CloudProjectInfo ReadApplicationInfo()
        {
            var error = CurrentTarget.Master.FullUpload(CommMasterTypes.UploadTypes.BlockF, out var data, () => false, (a, b) => Err.NoError, (a, b) => Err.NoError,
                ProjectInfoBlockCode, ProjectInfoBlockSubcode, 0, 0);
            if (!string.IsNullOrEmpty(error) || data == null)
                return null;
            var path = Path.GetTempFileName();
            File.WriteAllBytes(path, data);
            var info = XmlUtils.FromXml<CloudProjectInfo>(path);
            FileUtils.DeleteSafe(path);
            return info;
        }

        #endregion
        #region Monitoring and writes

        /// <summary>
        /// Reads every parameter from the device, again and again until the session closes; the first
        /// full pass completes the first monitoring.
        /// </summary>
        private void StartMonitoring()
        {
            session = new CancellationTokenSource();
            Token = session.Token;
            var token = session.Token;
            var parameters = Workspace.Parameters.ToList();
            _ = Task.Run(async () =>
            {
                while (!token.IsCancellationRequested)
                {
                    foreach (var parameter in parameters)
                    {
                        if (token.IsCancellationRequested)
                            return;
                        if (!parameter.IsModified)
                            parameter.Watch?.Read(out _);
                    }
                    FirstMonitoringCompleted = true;
                    await Task.Delay(1000);
                }
            });
        }

        /// <summary>
        /// Writes an edited value to the device when it is valid; a value the device refuses is undone.
        /// </summary>
        private void Parameter_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            var parameter = (ProfileParameter)sender;
            if (e.PropertyName != nameof(Parameter.Value) || !parameter.IsModified || parameter.GetPropertyError(nameof(Parameter.Value)) != null
                || CurrentTarget?.OnLine != true || !definitions.TryGetValue(parameter.Name, out var definition))
                return;

            DataTypeConverter.TryParseValue(parameter.Value, parameter.DataKind, out var value);
            if (string.IsNullOrEmpty(CurrentTarget.Master.WriteMemory(definition.Address, Encode(value, definition))))
                parameter.OldValue = parameter.Value;
            else
                parameter.Value = parameter.OldValue;
        }

        /// <summary>
        /// Reads a parameter's value from the device; null when it cannot be read.
        /// </summary>
        private ValueUnion? ReadValue(CommMasterTypes.ParameterDefinition definition)
        {
            var master = CurrentTarget?.Master;
            if (master == null || !string.IsNullOrEmpty(master.ReadMemory(definition.Address, definition.Size, out var bytes)))
                return null;
            switch (KindOf(definition))
            {
                case DataKind.BOOL: return new ValueUnion { BOOL = bytes[0] != 0 };
                case DataKind.INT: return new ValueUnion { INT = BitConverter.ToInt16(bytes, 0) };
                case DataKind.DINT: return new ValueUnion { INT = BitConverter.ToInt32(bytes, 0) };
                case DataKind.FLOAT: return new ValueUnion { FLOAT = BitConverter.ToSingle(bytes, 0) };
                default: return new ValueUnion { STRING = Encoding.UTF8.GetString(bytes).TrimEnd('\0') };
            }
        }

        /// <summary>
        /// Gets a value as the device stores it: little-endian numbers, zero-padded UTF-8 text.
        /// </summary>
        private static byte[] Encode(ValueUnion value, CommMasterTypes.ParameterDefinition definition)
        {
            switch (KindOf(definition))
            {
                case DataKind.BOOL: return new[] { value.BOOL ? (byte)1 : (byte)0 };
                case DataKind.INT: return BitConverter.GetBytes((short)value.INT);
                case DataKind.DINT: return BitConverter.GetBytes(value.INT);
                case DataKind.FLOAT: return BitConverter.GetBytes(value.FLOAT);
                default:
                    var text = new byte[definition.Size];
                    var bytes = Encoding.UTF8.GetBytes(value.STRING ?? string.Empty);
                    Array.Copy(bytes, text, Math.Min(bytes.Length, text.Length));
                    return text;
            }
        }

        /// <summary>
        /// Gets the kind of a device variable by its type's name; text for any other type.
        /// </summary>
        private static DataKind KindOf(CommMasterTypes.ParameterDefinition definition)
        {
            return Enum.TryParse(definition.DataType, true, out DataKind kind) ? kind : DataKind.String;
        }

        #endregion
        #region Alarms

        /// <inheritdoc />
        public override IEnumerable<Alarm> GetActiveAlarms()
        {
            RefreshAlarms();
            return base.GetActiveAlarms();
        }

        /// <inheritdoc />
        public override IEnumerable<Alarm> GetAlarmsHistory()
        {
            RefreshAlarms();
            return base.GetAlarmsHistory();
        }

        /// <inheritdoc />
        public override void ResetAlarms() => ResetOnDevice(null);

        /// <inheritdoc />
        public override void ResetAlarm(int code) => ResetOnDevice(code);

        /// <inheritdoc />
        public override void WipeHistory()
        {
            if (CurrentTarget?.OnLine == true)
                CurrentTarget.Master.WipeAlarmLog();
            else
                base.WipeHistory();
            RefreshAlarms();
        }

        /// <summary>
        /// Gets the rows of the alarms that are on.
        /// </summary>
        public List<AlarmInfoModel> LoadAlarmsDataActive()
        {
            var result = new List<AlarmInfoModel>();
            UpdateAlarmAdapter(result, GetActiveAlarms());
            return result;
        }

        /// <summary>
        /// Gets the rows of the alarm log, each alarm with its last event.
        /// </summary>
        public List<AlarmInfoModel> LoadAlarmsDataHistory()
        {
            var result = new List<AlarmInfoModel>();
            UpdateAlarmAdapter(result, GetAlarmsHistory());
            return result;
        }

        private void ResetOnDevice(int? code)
        {
            if (CurrentTarget?.OnLine != true)
            {
                if (code == null)
                    base.ResetAlarms();
                else
                    base.ResetAlarm(code.Value);
                return;
            }
            CurrentTarget.Master.ResetAlarm(code);
            RefreshAlarms();
        }

        /// <summary>
        /// Reads the alarms that are on and the alarm log from the device.
        /// </summary>
        private void RefreshAlarms()
        {
            var master = CurrentTarget?.OnLine == true ? CurrentTarget.Master : null;
            if (master == null || !string.IsNullOrEmpty(master.GetActiveAlarms(out var active)) || !string.IsNullOrEmpty(master.GetAlarmLog(out var log)))
                return;
            activeAlarms.Clear();
            activeAlarms.AddRange(active.Select(ToAlarm));
            alarmsHistory.Clear();
            alarmsHistory.AddRange(log.Select(ToAlarm));
        }

        private static Alarm ToAlarm(CommMasterTypes.AlarmEvent alarm)
        {
            var status = alarm.Active ? AlarmStatus.Active : AlarmStatus.Deactive;
            return new Alarm
            {
                Code = new Variable { Name = alarm.Name, Description = alarm.Name, Value = alarm.Code.ToString(CultureInfo.InvariantCulture) },
                TimeStamp = new Variable { Value = alarm.TimeStamp.ToString(LogTimeFormat, CultureInfo.InvariantCulture), ValueUnion = new ValueUnion { DATE = alarm.TimeStamp } },
                Status = new Variable { Value = status.ToString(), ValueUnion = new ValueUnion { INT = (int)status } },
            };
        }

        #endregion
    }
}
