/*
 * Lets the user pick a plant and one of its devices through ArmillaAPI and then opens a remote
 * workspace for that device. Init reads the stored credentials and runs UpdateOptions.
 * UpdateOptions lists the plants, then devices, models and metrics, and either fills the Plants
 * and Devices option rows for the user or, when there is a single choice or auto-connect is on,
 * goes straight on to DoConnect. The option handlers call SelectDevice to load the same chain for
 * a tapped choice, and the Connect command runs DoConnect or a logout. A 401 on the plant listing
 * calls SignIn, which saves a new token and account in the registry service for later calls. Steps
 * pass results through shared state: the Devices map and the Selected* properties that DoConnect
 * reads.
 */
using ObvaVex.Commissioning.Mobile.Armilla;
using ObvaVex.Commissioning.Mobile.Resources;
using ObvaVex.Commissioning.Mobile.ViewModels.DataModel;
using ObvaVex.Commissioning.Mobile.Services;
using ObvaVex.Commissioning.Mobile.UI.Models;
using ObvaVex.Commissioning.ViewModels;
using ObvaVex.Commissioning.Resources;
using ObvaVex.Commissioning.Utils;
using ObvaVex.Components.Commands;
using ObvaVex.Components.Entities;
using ObvaVex.Components.Services;
using ObvaVex.Components.ViewModels;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Input;
using System.Net;
using System.Net.Http;
using ObvaVex.Communication.Modbus;
using ObvaVex.Targeting;
using System.Runtime.InteropServices.ComTypes;

namespace ObvaVex.Commissioning.Mobile.UI.ViewModels
{
    public class RemotePlantsViewModel : NotificableEntity
    {
        /// <summary>
        /// These two services are resolved once, when the instance is built. The dialog, dispatcher
        /// and loading services below are resolved on first use instead.
        /// </summary>
        private readonly IRegistryService RegistryService = IoC.Instance.Resolve<IRegistryService>();
        private readonly IPlatformService PlatformService = IoC.Instance.Resolve<IPlatformService>();

        /// <summary>
        /// Maps each listed plant to its devices; a null value means that plant's devices were not
        /// fetched yet. UpdatePlants rebuilds the keys with null values and UpdateDevices fills one
        /// entry at a time. Callers take the Plant from these keys before indexing.
        /// </summary>
        private Dictionary<Plant, List<Device>> Devices { get; } = new Dictionary<Plant, List<Device>>();
        /// <summary>
        /// Suffixes passed to RegistryKeys.GetProductKey under "Tenant". PLANT_KEY and DEVICE_KEY
        /// are also the Key of the two option rows.
        /// </summary>
        private const string TENANT_KEY = "tenant";
        private const string USER_KEY = "user";
        private const string PASSWORD_KEY = "password";
        private const string PLANT_KEY = "plant";
        private const string DEVICE_KEY = "device";

        /// <summary>
        /// Credentials and token for the ArmillaAPI calls. GetLoginInfo loads them and SignIn
        /// replaces them. Every listing request passes token and tenant.
        /// </summary>
        private string token;
        private string tenant;
        private string username;
        private string password;
        /// <summary>
        /// Static, so all instances share it and only one SignIn prompt runs at a time across
        /// screens.
        /// </summary>
        private static readonly System.Threading.SemaphoreSlim signingIn = new System.Threading.SemaphoreSlim(1);

        #region Properties

        /// <summary>
        /// Resolved lazily from the workspace designer view model and cast. It stays null if that
        /// instance is not a MobileWorkspace, which is why Init checks for null before closing it.
        /// </summary>
        private MobileWorkspace mobileWorkspace;
        public MobileWorkspace MobileWorkspace => mobileWorkspace ?? (mobileWorkspace = IoC.Instance.Resolve<WorkspaceDesignerViewModel>() as MobileWorkspace);

        private IDialogService dialogService = null;
        public IDialogService DialogService => dialogService ?? (dialogService = IoC.Instance.Resolve<IDialogService>());

        private IDispatcherService dispatcherService = null;
        public IDispatcherService DispatcherService => dispatcherService ?? (dispatcherService = IoC.Instance.Resolve<IDispatcherService>());

        private ILoadingService loadingService = null;
        public ILoadingService LoadingService => loadingService ?? (loadingService = IoC.Instance.Resolve<ILoadingService>());

        /// <summary>
        /// Static record of the plant and device of the last successful DoConnect; a confirmed
        /// logout clears both. In changing mode UpdateOptions uses them to restore the choices, and
        /// ChangeButtonState compares the current selection with them.
        /// </summary>
        public static string PlantName { get; set; }
        public static string RemoteDeviceName { get; set; }
        /// <summary>
        /// isLogout makes the Connect command log out instead of connecting, and only
        /// ChangeButtonState sets it to true. isChanging is set by Init and tells UpdateOptions to
        /// show the current connection rather than pick a new one.
        /// </summary>
        private bool isLogout { get; set; }
        private bool isChanging { get; set; }

        private bool isListLoaded;
        /// <summary>
        /// Set false at the start of Init and true once the options are built. It stays false when
        /// the connectivity check fails.
        /// </summary>
        public bool IsListLoaded
        {
            get => isListLoaded;
            set => SetProperty(ref isListLoaded, value);
        }

        private string buttonText = string.Empty;
        public string ButtonText
        {
            get => buttonText;
            set => SetProperty(ref buttonText, value);
        }

        /// <summary>
        /// Working selection filled by UpdateOptions, SelectDevice, UpdateModels and UpdateMetrics,
        /// and read by DoConnect. UpdateOptions resets all four after a successful plant listing.
        /// </summary>
        private Plant SelectedPlant { get; set; }
        private Device SelectedRemoteDevice { get; set; }
        private Model SelectedModel { get; set; }
        private List<Metric> SelectedMetrics { get; set; }

        private IList<OptionAdapter> options;
        /// <summary>
        /// Rows shown to the user, found by their Key, PLANT_KEY or DEVICE_KEY. The plant row's
        /// handler is ExecuteSelectPlantOption and the device row's is ExecuteSelectDeviceOption.
        /// </summary>
        public IList<OptionAdapter> Options
        {
            get => options ?? (options = new System.Collections.ObjectModel.ObservableCollection<OptionAdapter>());
        }

        private bool isContentAvailable;
        /// <summary>
        /// Set by UpdatePlants: true when at least one plant was listed, false when the list came
        /// back empty.
        /// </summary>
        public bool IsContentAvailable
        {
            get => isContentAvailable;
            set => SetProperty(ref isContentAvailable, value);
        }

        /// <summary>
        /// With a live operation, the work runs on a thread-pool task inside that operation. With a
        /// null or cancelled operation, a new loading operation is created, unless isCancelled is
        /// true, in which case nothing more runs. Example: a cancelled operation with isCancelled
        /// false starts a fresh loading run. Both paths read the credentials, close the workspace
        /// when offline, then build the options and set the button text.
        /// </summary>
        public async Task Init(bool isChanging, LoadingOperation operation, bool autoConnect, bool isCancelled = false)
        {
            this.isChanging = isChanging;
            IsListLoaded = false;

            if (operation != null && !operation.IsCanceled)
            {
                await Task.Run(async () =>
                {
                    GetLoginInfo();

                    // When offline the workspace is closed with true and the list stays unloaded;
                    // no message is shown at this point.
                    if (!await PlatformService.IsConnectedAsync(5000))
                    {
                        if (MobileWorkspace != null)
                            await MobileWorkspace.Close(true);
                        return;
                    }

                    await UpdateOptions(autoConnect, operation);
                    ChangeButtonState();
                    IsListLoaded = true;
                });
            }
            else
            {
                if (!isCancelled)
                {
                    operation = new LoadingOperation(ApplicaStrings.PleaseWait, ApplicaStrings.Loading, 0, -1);
                    // Same steps as the branch above, run through LoadingService for the newly
                    // created operation.
                    await LoadingService.ExecuteOperationAsync(operation, async () =>
                    {
                        GetLoginInfo();

                        if (!await PlatformService.IsConnectedAsync(5000))
                        {
                            if (MobileWorkspace != null)
                                await MobileWorkspace.Close(true);
                            return;
                        }

                        await UpdateOptions(autoConnect, operation);
                        ChangeButtonState();
                        IsListLoaded = true;
                    });
                }
            }
        }

        /// <summary>
        /// Bound command. ExecuteConnect returns at once and does its work on a background task.
        /// </summary>
        public ICommand Connect => connectCommand ?? (connectCommand = new DelegateCommand(ExecuteConnect));
        private DelegateCommand connectCommand;

        #endregion

        #region Methods

        /// <summary>
        /// Fills token, tenant, username and password from the registry service, each falling back
        /// to an empty string when absent. Init and SignIn call it first so they see the latest
        /// stored values.
        /// </summary>
        private void GetLoginInfo()
        {
            RegistryService.TryGetValue("Token", out token, string.Empty);

            RegistryService.TryGetValue(RegistryKeys.GetProductKey("Tenant", TENANT_KEY), out tenant, string.Empty);

            RegistryService.TryGetValue(RegistryKeys.GetProductKey("Tenant", USER_KEY), out username, string.Empty);

            RegistryService.TryGetValue(RegistryKeys.GetProductKey("Tenant", PASSWORD_KEY), out password, string.Empty);

        }

        /// <summary>
        /// Asks the user to sign in to the cloud until it takes the account, showing each refusal; keeps the
        /// token and the account where GetLoginInfo reads them. The screens ask one at a time, and one takes the
        /// sign-in another made meanwhile.
        /// </summary>
        /// <returns>False when the user cancels.</returns>
        private async Task<bool> SignIn()
        {
            await signingIn.WaitAsync();
            try
            {
                // Keeps the token that was just refused before reading the registry again. If
                // another screen saved a different token while this one waited on the semaphore,
                // the loop is skipped and true is returned without asking the user.
                string refused = token;
                GetLoginInfo();
                while (token == refused)
                {
                    // The dialog is prefilled with the stored user and password, and also with the
                    // tenant when the tenant entry is shown.
                    var entries = new List<EntryInputData> { new EntryInputData(username, ApplicaStrings.User), new EntryInputData(password, ApplicaStrings.Password, DialogInputType.Password) };
                    if (ApplicationConstants.ShowTenantEntry)
                        entries.Insert(0, new EntryInputData(tenant, ApplicaStrings.Tenant));
                    string[] answer = (DialogService as MobileDialogService).RequestMultipleInputIoT(ApplicaStrings.SignIn, entries);
                    if (answer == null)
                        return false;
                    // answer holds [tenant, user, password] with the tenant entry and [user,
                    // password] without it. Indexing from the end with ^2 and ^1 picks user and
                    // password in both layouts. Without the entry, the default tenant is used.
                    tenant = ApplicationConstants.ShowTenantEntry ? answer[0] : ApplicationConstants.ArmillaDefaultTenant;
                    username = answer[^2];
                    password = answer[^1];
                    using (HttpResponseMessage response = await ArmillaAPI.Login(tenant, username, password))
                    {
                        // A refused login shows the response body as the error and asks again. The
                        // loop ends only on cancel or on a token different from the refused one,
                        // so a returned token equal to it would ask once more.
                        string body = await response.Content.ReadAsStringAsync();
                        if (response.StatusCode != HttpStatusCode.OK)
                        {
                            DialogService.ShowMessage(new DialogMessageSettings(body, ApplicaStrings.Error, DialogMessageType.Error, DialogButton.OK));
                            continue;
                        }
                        // The token is read from the body's token field and stored together with
                        // the account, so later GetLoginInfo calls on any screen pick it up.
                        token = JsonConvert.DeserializeAnonymousType(body, new { token = string.Empty }).token;
                        RegistryService.TrySetValue("Token", token);
                        RegistryService.TrySetValue(RegistryKeys.GetProductKey("Tenant", TENANT_KEY), tenant);
                        RegistryService.TrySetValue(RegistryKeys.GetProductKey("Tenant", USER_KEY), username);
                        RegistryService.TrySetValue(RegistryKeys.GetProductKey("Tenant", PASSWORD_KEY), password);
                    }
                }
                return true;
            }
            finally
            {
                // Released in finally, so the cancel return and any exception still let waiting
                // screens through.
                signingIn.Release();
            }
        }

        /// <summary>
        /// Drops taps while a connect or logout is running; the finally clears it when the
        /// background task ends.
        /// </summary>
        private bool executingConnect = false;
        private void ExecuteConnect()
        {
            if (executingConnect) return;
            executingConnect = true;

            Task.Run(async () =>
            {
                try
                {
                    // ChangeButtonState sets isLogout when the selection matches the current
                    // connection. A logout that is not confirmed with OK leaves PlantName and
                    // RemoteDeviceName as they were; isChanging is cleared either way.
                    if (isLogout)
                    {
                        var result = IoC.Instance.Resolve<LogoutViewModel>().Logout();
                        isChanging = false;
                        if (result != DialogResult.OK) return;
                        PlantName = null;
                        RemoteDeviceName = null;
                    }
                    else
                    {
                        // DoConnect shows its own errors and messages and does not rethrow, so
                        // this line runs after any outcome. DataLoaded decides whether the home
                        // view is brought up.
                        await DoConnect();
                        if (MobileWorkspace.DataLoaded)
                            MasterPageViewModel.HomeViewModelFactory()?.Appear();
                    }
                }
                finally
                {
                    executingConnect = false;
                }
            });
        }

        /// <summary>
        /// Shared by the plant and device handlers, so while either one runs, taps on both rows are
        /// ignored. Each path clears it, both after the work and in the offline branch.
        /// </summary>
        private bool executingOption = false;
        private async Task ExecuteSelectPlantOption(OptionAdapter adapter)
        {
            if (executingOption) return;
            executingOption = true;

            var operation = new LoadingOperation(ApplicaStrings.PleaseWait, ApplicaStrings.Loading, 0, -1);
            await LoadingService.ExecuteOperationAsync(operation, async () =>
            {
                if (await PlatformService.IsConnectedAsync(5000))
                {
                    try
                    {
                        // The picker lists the plant IDs from the Devices keys. Any answer other
                        // than exactly one value, such as a cancel, changes nothing.
                        string[] result = DialogService.SelectInput(new DialogInputSettings(null, adapter.Name,
                            Devices.Keys.Select(plant => plant.ID).ToList(), false));
                        if (result != null && result.Length == 1)
                        {
                            OptionAdapter option = Options.FirstOrDefault(option => option.Key == DEVICE_KEY);
                            // Picking the plant already shown does nothing. A new plant resets the
                            // device row: the device named by MobileWorkspace.MenuSubTitle is kept
                            // if that plant's devices are already loaded and contain it. Otherwise
                            // the row shows a single space.
                            if (adapter.Value != result[0])
                            {
                                adapter.Value = result[0];
                                SelectedPlant = Devices.Keys.First(plant => plant.ID == result[0]);
                                SelectedRemoteDevice = Devices[SelectedPlant]?.FirstOrDefault(d => d.ID == MobileWorkspace?.MenuSubTitle);
                                string deviceId = SelectedRemoteDevice?.ID ?? " ";
                                if (option != null)
                                {
                                    option.Value = deviceId;
                                    // isTapped is false, so no device picker opens. SelectDevice
                                    // loads the plant's devices and picks one by itself only when
                                    // it is the single device and is online.
                                    await SelectDevice(SelectedPlant, option, operation, false);
                                }
                                else
                                {
                                    // The device row is created when the list held only the plant
                                    // row. It is then fetched back so that SelectDevice updates
                                    // that row.
                                    Options.Add(new OptionAdapter(DEVICE_KEY, ApplicaStrings.Devices, deviceId, ExecuteSelectDeviceOption, false));
                                    option = Options.First(option => option.Key == DEVICE_KEY);
                                    await SelectDevice(SelectedPlant, option, operation, false);
                                }
                            }
                        }
                    }
                    catch (Exception ex)
                    {
                        // Failures are written to the debug log; the user sees the details only in
                        // verbose debug mode.
                        DebugLogsUtils.WriteLine(ex.Message + ":" + ex.StackTrace);
                        if (PlatformService.IsVerboseDebugEnabled)
                        {
                            DialogService.ShowMessage(new DialogMessageSettings(
                                       ex.Message + ":" + Environment.NewLine + ex.StackTrace,
                                       CommissioningStrings.DiagnosisInfo,
                                       DialogMessageType.Error, DialogButton.OK));
                        }
                    }
                    finally
                    {
                        executingOption = false;
                        // In changing mode the button text is recomputed, because the new plant
                        // may no longer match the connected one.
                        if (isChanging) 
                            ChangeButtonState();
                    }
                }
                else
                {
                    // Offline: the flag is released here, because the finally above covers only
                    // the connected branch.
                    executingOption = false;
                    DialogService.ShowMessage(new DialogMessageSettings(
                         CommissioningStrings.PleaseCheckYourInternetConnection,
                         DialogMessageType.Alert, DialogButton.OK));
                }
            });
        }

        private async Task ExecuteSelectDeviceOption(OptionAdapter adapter)
        {
            if (executingOption) return;
            executingOption = true;

            LoadingOperation operation = new LoadingOperation(ApplicaStrings.PleaseWait, ApplicaStrings.Loading, 0, -1);
            await LoadingService.ExecuteOperationAsync(operation, async () =>
            {
                if (await PlatformService.IsConnectedAsync(5000))
                {
                    try
                    {
                        // The plant comes from the plant row's current value. With no plant row,
                        // or an ID not in Devices, nothing happens and the finally releases the
                        // flag.
                        OptionAdapter adapterPlant = Options.FirstOrDefault(option => option.Key == PLANT_KEY);
                        Plant plant = Devices.Keys.FirstOrDefault(p => p.ID == adapterPlant?.Value);
                        if (plant != null)
                        {
                            // isTapped defaults to true here, so SelectDevice opens the device
                            // picker.
                            await SelectDevice(plant, adapter, operation);
                            if (isChanging)
                            {
                                ChangeButtonState();
                            }
                        }
                    }
                    catch (Exception ex)
                    {
                        DebugLogsUtils.WriteLine(ex.Message + ":" + ex.StackTrace);
                        if (PlatformService.IsVerboseDebugEnabled)
                        {
                            DialogService.ShowMessage(new DialogMessageSettings(
                                       ex.Message + ":" + Environment.NewLine + ex.StackTrace,
                                       CommissioningStrings.DiagnosisInfo,
                                       DialogMessageType.Error, DialogButton.OK));
                        }
                    }
                    finally
                    {
                        executingOption = false;
                    }
                }
                else
                {
                    executingOption = false;
                    DialogService.ShowMessage(new DialogMessageSettings(
                         CommissioningStrings.PleaseCheckYourInternetConnection,
                         DialogMessageType.Alert, DialogButton.OK));
                }
            });
        }

        /// <summary>
        /// Makes sure the plant's devices are loaded, chooses a device, then loads that device's
        /// model and metrics into SelectedModel and SelectedMetrics. Each failure shows its own
        /// message and skips the steps after it. Example: a plant with one online device and
        /// isTapped false selects that device without a dialog. With isTapped true the picker opens
        /// even for one device.
        /// </summary>
        private async Task SelectDevice(Plant plant, OptionAdapter adapter, LoadingOperation operation, bool isTapped = true)
        {
            if (Devices[plant] == null)
            {
                // UpdateDevices returns null on success and an empty string when the operation was
                // cancelled; both pass this check. A cancelled load leaves the entry null, which
                // the next check then reports.
                if (await UpdateDevices(plant, operation) is string message && !string.IsNullOrWhiteSpace(message))
                {
                    DebugLogsUtils.WriteLine(ApplicaStrings.Error + ":" + message);
                    if (PlatformService.IsVerboseDebugEnabled)
                    {
                        DialogService.ShowMessage(new DialogMessageSettings(message,
                            "Diagnosis: Login API response",
                            new Action[] { null,
                            () =>
                            {
                                DialogService.ShowTroubleshootingMessage(new DialogTroubleshootingSettings(
                                    TroubleshootingStrings.DeviceListingFailedCause,
                                    TroubleshootingStrings.DeviceListingFailedSuggestion));
                            } },
                            DialogMessageType.Error, DialogButton.OKAndMore));
                    }
                    else
                    {
                        DialogService.ShowMessage(new DialogMessageSettings(message,
                            ApplicaStrings.Error, DialogMessageType.Error, DialogButton.OK));
                    }
                    return;
                }
            }

            // A null list is reached only after a cancelled load; an empty list means the plant
            // has no devices.
            if (Devices[plant] == null || Devices[plant].Count == 0)
            {
                DebugLogsUtils.WriteLine(ApplicaStrings.Error + ":" + ApplicaStrings.NoDeviceForPlant);
                if (PlatformService.IsVerboseDebugEnabled)
                {
                    DialogService.ShowMessage(new DialogMessageSettings(ApplicaStrings.NoDeviceForPlant, ApplicaStrings.Error,
                        new Action[] { null,
                            () =>
                            {
                                DialogService.ShowTroubleshootingMessage(new DialogTroubleshootingSettings(
                                    TroubleshootingStrings.NoDeviceForPlantCause,
                                    TroubleshootingStrings.NoDeviceForPlantSuggestion));
                            } },
                        DialogMessageType.Error, DialogButton.OKAndMore));
                }
                else
                {
                    DialogService.ShowMessage(new DialogMessageSettings(ApplicaStrings.NoDeviceForPlant,
                        ApplicaStrings.Error, DialogMessageType.Error, DialogButton.OK));
                }
                return;
            }

            // When neither branch below applies (several devices, or one offline device, without a
            // tap), SelectedRemoteDevice keeps whatever it held before the call.
            Device device = Devices[plant].First();
            if (Devices[plant].Count == 1 && !device.IsOffline && !isTapped)
            {
                SelectedRemoteDevice = device;
                adapter.Value = SelectedRemoteDevice.ID;
            }
            else if (isTapped)
            {
                // Offline devices are listed but disabled, so only online ones can be chosen. The
                // picked ID is written to the row and looked up in the same list.
                string[] result = DialogService.SelectInput(new DialogInputSettings(null, adapter.Name,
                    Devices[plant].Select(device => new DialogSelectValue()
                    {
                        Text = device.ID,
                        IsEnabled = !device.IsOffline
                    }).ToList(), false));
                if (result != null && result.Length == 1)
                {
                    adapter.Value = result[0];
                    SelectedRemoteDevice = Devices[plant].First(device => device.ID == result[0]);
                }
            }

            // Runs only when a device is selected, whether it was picked now or was already held;
            // models are loaded before metrics.
            if (SelectedRemoteDevice != null)
            {
                if (await UpdateModels(plant, SelectedRemoteDevice, operation) is string message && !string.IsNullOrWhiteSpace(message))
                {
                    DebugLogsUtils.WriteLine(ApplicaStrings.Error + ":" + message);
                    if (PlatformService.IsVerboseDebugEnabled)
                    {
                        DialogService.ShowMessage(new DialogMessageSettings(message,
                            "Diagnosis: Login API response",
                            new Action[] { null,
                            () =>
                            {
                                DialogService.ShowTroubleshootingMessage(new DialogTroubleshootingSettings(
                                    TroubleshootingStrings.ModelListingFailedCause,
                                    TroubleshootingStrings.ModelListingFailedSuggestion));
                            } },
                            DialogMessageType.Error, DialogButton.OKAndMore));
                    }
                    else
                    {
                        DialogService.ShowMessage(new DialogMessageSettings(message,
                            ApplicaStrings.Error, DialogMessageType.Error, DialogButton.OK));
                    }
                    return;
                }

                if (await UpdateMetrics(plant, SelectedRemoteDevice, operation) is string err && !string.IsNullOrWhiteSpace(err))
                {
                    DebugLogsUtils.WriteLine(ApplicaStrings.Error + ":" + err);
                    if (PlatformService.IsVerboseDebugEnabled)
                    {
                        DialogService.ShowMessage(new DialogMessageSettings(err,
                            "Diagnosis: Login API response",
                            new Action[] { null,
                            () =>
                            {
                                DialogService.ShowTroubleshootingMessage(new DialogTroubleshootingSettings(
                                    TroubleshootingStrings.MetricListingFailedCause,
                                    null));
                            } },
                            DialogMessageType.Error, DialogButton.OKAndMore));
                    }
                    else
                    {
                        DialogService.ShowMessage(new DialogMessageSettings(err,
                            ApplicaStrings.Error, DialogMessageType.Error, DialogButton.OK));
                    }
                }
            }
        }

        /// <summary>
        /// Checks that a plant and an online device are selected and that the network is up. It
        /// then closes the current workspace, turns the selected metrics into parameter and
        /// language tables, and loads the remote workspace with the stored credentials. On success
        /// the plant and device are kept in PlantName, RemoteDeviceName and the registry. The
        /// operation is used only to stop between steps when cancelled; the Connect command passes
        /// none.
        /// </summary>
        private async Task DoConnect(LoadingOperation operation = null)
        {
            try
            {
                #region Local Checks and Sanity
                // A blank ID counts as no selection, the same as a null object.
                if (string.IsNullOrWhiteSpace(SelectedPlant?.ID) ||
                    string.IsNullOrWhiteSpace(SelectedRemoteDevice?.ID))
                {
                    DialogService.ShowMessage(new DialogMessageSettings(
                        ApplicaStrings.FillAllFields,
                        DialogMessageType.Alert, DialogButton.OK));
                    return;
                }

                if (SelectedRemoteDevice.IsOffline)
                {
                    DialogService.ShowMessage(new DialogMessageSettings(
                        ApplicaStrings.DeviceOffline,
                        DialogMessageType.Alert, DialogButton.OK));
                    return;
                }

                if (!await PlatformService.IsConnectedAsync(5000))
                {
                    DialogService.ShowMessage(new DialogMessageSettings(
                        CommissioningStrings.PleaseCheckYourInternetConnection,
                        DialogMessageType.Alert, DialogButton.OK));
                    return;
                }
                #endregion

                // The current workspace is closed before the new one loads, so a cancel right
                // after this returns with the old workspace already closed.
                await MobileWorkspace.Close(false);
                if (operation?.IsCanceled == true) return;

                PlantName = SelectedPlant.ID;
                RemoteDeviceName = SelectedRemoteDevice.ID;

                // Only metrics whose ID starts with @ become parameters, named without the @:
                // @Speed gives Speed. BOOL and INT map to the same kinds, REAL maps to FLOAT and
                // every other type maps to DINT. Alarm metrics carry the Alarm attribute and the
                // others carry none.
                ParameterInfo[] @params = SelectedMetrics.Where(metric => metric.ID.StartsWith("@"))
                                .Select(metric => new ParameterInfo()
                                {
                                    Name = metric.ID.Substring(1),
                                    UomSymbol = metric.UM,
                                    DataKind = metric.Type == DType.BOOL ? DataKind.BOOL :
                                               metric.Type == DType.INT ? DataKind.INT :
                                               metric.Type == DType.REAL ? DataKind.FLOAT : DataKind.DINT,
                                    ReadOnly = metric.ReadOnly,
                                    Max = metric.Max.ToString(),
                                    Min = metric.Min.ToString(),
                                    Attributes = metric.IsAlarm ? (uint)DeviceDataAttributes.Alarm : 0
                                }).ToArray();

                // Creates one LanguageData per distinct description language found on any metric,
                // including metrics whose ID has no @.
                LanguageData[] languages = SelectedMetrics.SelectMany(m => m.Descriptions.Keys)?.Distinct()?.Select(langName => new LanguageData
                {
                    Name = langName
                })?.ToArray() ?? new LanguageData[] { };

                // Each language gets one value per @ metric, in metric order, with an empty string
                // where that metric lacks the language. Example: @A described in en and it, and @B
                // only in en, gives en: A, B and it: A, B with B's value empty.
                languages?.ForEach(lang =>
                {
                    lang.Values = SelectedMetrics.Where(metric => metric.ID.StartsWith("@")).Select(metric =>
                    new LanguageValue(metric.ID.Substring(1), metric.Descriptions.ContainsKey(lang.Name) ? metric.Descriptions[lang.Name] : string.Empty)).ToArray();
                });

                // When OvOemId is set, both the OEM ID and the machine code come from the Ov
                // fields; otherwise they come from OemId and MachineCode. Both lines test OvOemId.
                string oemId = string.IsNullOrWhiteSpace(SelectedRemoteDevice.OvOemId) ? SelectedRemoteDevice.OemId : SelectedRemoteDevice.OvOemId;
                string machineCode = string.IsNullOrWhiteSpace(SelectedRemoteDevice.OvOemId) ? SelectedRemoteDevice.MachineCode : SelectedRemoteDevice.OvMachineCode;

                MobileWorkspace.ConnectedDeviceType = DeviceType.UNKNOWN;
                if (operation?.IsCanceled == true) return;

                // The model ID is split on colons. For X:Y, the first part X and the last part Y
                // are passed; an ID with no colon passes the whole ID twice.
                await MobileWorkspace.LoadWorkspaceArmilla(oemId, SelectedModel.ID.Split(':').First(), SelectedModel.ID.Split(':').Last(), machineCode, @params, languages, token, tenant, username, password, SelectedPlant.ID, SelectedRemoteDevice.ID, operation);

                if (SelectedRemoteDevice != null) { RegistryService.TrySetValue("AutoConnectType", ConnectionType.REMOTE); }

                MobileWorkspace.MenuTitle = SelectedPlant.ID;
                RegistryService.TrySetValue("AutoConnectDevice", SelectedRemoteDevice.ID);
                // UpdateOptions reads these two product keys back when autoConnect is set, to find
                // the same plant and device again.
                RegistryService.TrySetValue(RegistryKeys.GetProductKey("Tenant", PLANT_KEY), SelectedPlant.ID);
                RegistryService.TrySetValue(RegistryKeys.GetProductKey("Tenant", DEVICE_KEY), SelectedRemoteDevice.ID);
            }
            catch (Exception ex)
            {
                // Any exception, including one from the workspace load, is logged and shown only
                // in verbose debug mode. The steps after the throw are skipped.
                DebugLogsUtils.WriteLine(ex.Message + ":" + ex.StackTrace);
                if (PlatformService.IsVerboseDebugEnabled)
                {
                    DialogService.ShowMessage(new DialogMessageSettings(
                               ex.Message + ":" + Environment.NewLine + ex.StackTrace,
                               CommissioningStrings.DiagnosisInfo,
                               DialogMessageType.Error, DialogButton.OK));
                }
            }
        }

        /// <summary>
        /// Builds the option rows after a plant listing. When not changing: with one plant or
        /// auto-connect the plant is chosen and its devices loaded; with one device or
        /// auto-connect, the model, metrics and DoConnect follow; otherwise the rows are left for
        /// the user. When changing and PlantName is set, the connected plant and device are shown
        /// again. Each failure shows a message and stops.
        /// </summary>
        private async Task UpdateOptions(bool autoConnect, LoadingOperation operation)
        {
            #region Update Plants
            if (operation.IsCanceled) return;
            string error = await UpdatePlants(operation);
            // An empty string from a cancelled listing passes this check as if the listing had
            // succeeded.
            if (!string.IsNullOrWhiteSpace(error))
            {
                DebugLogsUtils.WriteLine(ApplicaStrings.Error + ":" + error);
                if (PlatformService.IsVerboseDebugEnabled)
                {
                    DialogService.ShowMessage(new DialogMessageSettings(error,
                        "Diagnosis: Login API response",
                        new Action[] { null,
                        () =>
                        {
                            DialogService.ShowTroubleshootingMessage(new DialogTroubleshootingSettings(
                                TroubleshootingStrings.PlantListingFailedCause,
                                TroubleshootingStrings.PlantListingFailedSuggestion));
                        } },
                        DialogMessageType.Error, DialogButton.OKAndMore));
                }
                else
                {
                    DialogService.ShowMessage(new DialogMessageSettings(error,
                        ApplicaStrings.Error, DialogMessageType.Error, DialogButton.OK));
                }
                return;
            }

            // Cleared only after a good listing, so the branches below start from no selection.
            SelectedPlant = null;
            SelectedRemoteDevice = null;
            SelectedModel = null;
            SelectedMetrics = null;

            #endregion

            #region CHANGING
            if (!isChanging)
            {
                // | is the non-short-circuit or; with bool operands it gives the same result as
                // ||. Example: three plants without autoConnect go to the else branch and show an
                // empty plant row.
                if (Devices.Count == 1 | autoConnect)
                {
                    if (autoConnect)
                    {
                        // With autoConnect, the plant ID saved by DoConnect is read back. A plant
                        // that is no longer listed shows the auto-connect error and stops before
                        // the rows are touched.
                        RegistryService.TryGetValue(RegistryKeys.GetProductKey("Tenant", PLANT_KEY), out string plant, null);
                        SelectedPlant = Devices.FirstOrDefault(d => d.Key.ID == plant).Key;
                        if (SelectedPlant == null)
                        {
                            DialogService.ShowMessage(new DialogMessageSettings(
                                ApplicaStrings.AutoconnectPlantError,
                                ApplicaStrings.Error, DialogMessageType.Error, DialogButton.OK));
                            return;
                        }
                    }
                    else
                    {
                        SelectedPlant = Devices.Keys.First();
                    }

                    // Option rows are changed through the dispatcher on the UI thread.
                    await DispatcherService.ExecuteOnUiThread(async () =>
                    {
                        Options.Clear();
                        Options.Add(new OptionAdapter(PLANT_KEY, ApplicaStrings.Plants, SelectedPlant.ID, ExecuteSelectPlantOption, false));
                    });

                    // UpdatePlants leaves every entry null, so after a fresh listing this always
                    // loads the devices.
                    if (Devices[SelectedPlant] == null)
                        error = await UpdateDevices(SelectedPlant, operation);

                    // Without a listing error, this reads as "list missing" OR (count other than
                    // one AND not auto-connecting), because && binds tighter than ||. A device list
                    // that failed to load goes on to its error below.
                    if (string.IsNullOrWhiteSpace(error) && (Devices[SelectedPlant] == null || Devices[SelectedPlant].Count != 1 && !autoConnect))
                    {
                        // The device row is prefilled with the last connected device when there is
                        // one, and with a single space otherwise.
                        if (!string.IsNullOrWhiteSpace(RemoteDeviceName))
                        {
                            // The device is looked up in SelectedPlant; one no longer listed leaves
                            // the option empty.
                            SelectedRemoteDevice = Devices[SelectedPlant]?.FirstOrDefault(d => d.ID == RemoteDeviceName);
                            await DispatcherService.ExecuteOnUiThread(async () =>
                            {
                                Options.Add(new OptionAdapter(DEVICE_KEY, ApplicaStrings.Devices, SelectedRemoteDevice?.ID ?? " ", ExecuteSelectDeviceOption, false));
                            });
                        }
                        else
                        {
                            await DispatcherService.ExecuteOnUiThread(async () =>
                            {
                                Options.Add(new OptionAdapter(DEVICE_KEY, ApplicaStrings.Devices, " ", ExecuteSelectDeviceOption, false));
                            });
                        }
                        // Returning here shows the rows without connecting; the user then picks a
                        // device and presses Connect.
                        return;
                    }

                    // error here holds the result of UpdateDevices.
                    if (!string.IsNullOrWhiteSpace(error))
                    {
                        // A device listing error is shown without the troubleshooting option that
                        // the plant listing offers in verbose mode.
                        DebugLogsUtils.WriteLine(ApplicaStrings.Error + ":" + error);
                        DialogService.ShowMessage(new DialogMessageSettings(error,
                            ApplicaStrings.Error, DialogMessageType.Error, DialogButton.OK));
                        return;
                    }

                    // Getting here means the list loaded and either holds one device or
                    // autoConnect is set, so this test holds.
                    if (Devices[SelectedPlant].Count == 1 | autoConnect)
                    {
                        if (autoConnect)
                        {
                            // With autoConnect, the device ID saved by DoConnect is looked up in
                            // this plant; otherwise the only device is taken.
                            RegistryService.TryGetValue(RegistryKeys.GetProductKey("Tenant", DEVICE_KEY), out string device, null);
                            SelectedRemoteDevice = Devices[SelectedPlant].FirstOrDefault(d => d.ID == device);
                        }
                        else
                        {
                            SelectedRemoteDevice = Devices[SelectedPlant].First();
                        }

                        await DispatcherService.ExecuteOnUiThread(async () =>
                        {
                            Options.Add(new OptionAdapter(DEVICE_KEY, ApplicaStrings.Devices, SelectedRemoteDevice.ID, ExecuteSelectDeviceOption, false));
                        });

                        //Update Models
                        error = await UpdateModels(SelectedPlant, SelectedRemoteDevice, operation);
                        if (!string.IsNullOrWhiteSpace(error))
                        {
                            // A model or metric error stops the auto-connect before DoConnect, and
                            // the plant and device rows stay shown.
                            if (PlatformService.IsVerboseDebugEnabled)
                            {
                                DialogService.ShowMessage(new DialogMessageSettings(error,
                                    ApplicaStrings.Error,
                                    new Action[] { null,
                                    () =>
                                    {
                                        DialogService.ShowTroubleshootingMessage(new DialogTroubleshootingSettings(
                                            TroubleshootingStrings.ModelListingFailedCause,
                                            TroubleshootingStrings.ModelListingFailedSuggestion));
                                    } },
                                    DialogMessageType.Error, DialogButton.OKAndMore));
                            }
                            else
                            {
                                DialogService.ShowMessage(new DialogMessageSettings(error,
                                    ApplicaStrings.Error, DialogMessageType.Error, DialogButton.OK));
                            }
                            return;
                        }

                        //Update Metrics
                        error = await UpdateMetrics(SelectedPlant, SelectedRemoteDevice, operation);
                        if (!string.IsNullOrWhiteSpace(error))
                        {
                            DebugLogsUtils.WriteLine(ApplicaStrings.Error + ":" + error);
                            DialogService.ShowMessage(new DialogMessageSettings(error,
                                ApplicaStrings.Error, DialogMessageType.Error, DialogButton.OK));
                            return;
                        }

                        if (!operation.IsCanceled)
                        {
                            // DoConnect gets the operation so it can stop between its steps if the
                            // loading is cancelled.
                            await DoConnect(operation);
                        }
                    }
                }
                else
                {
                    // Several plants without autoConnect: a single empty plant row is shown for
                    // the user to tap.
                    await DispatcherService.ExecuteOnUiThread(async () =>
                    {
                        Options.Clear();
                        Options.Add(new OptionAdapter(PLANT_KEY, ApplicaStrings.Plants, " ", ExecuteSelectPlantOption, false));
                    });
                }
            }
            #endregion

            #region CHANGING is TRUE
            else if (!string.IsNullOrWhiteSpace(PlantName))
            {
                // Changing mode with a current connection. The plants are listed again, which
                // rebuilds Devices with null entries, and the connected plant is then found by
                // PlantName. In changing mode with no PlantName, nothing is added.
                error = await UpdatePlants(operation);
                if (!string.IsNullOrWhiteSpace(error))
                {
                    DebugLogsUtils.WriteLine(ApplicaStrings.Error + ":" + error);
                    if (PlatformService.IsVerboseDebugEnabled)
                    {
                        DialogService.ShowMessage(new DialogMessageSettings(error,
                            ApplicaStrings.Error,
                            new Action[] { null,
                            () =>
                            {
                                DialogService.ShowTroubleshootingMessage(new DialogTroubleshootingSettings(
                                    TroubleshootingStrings.PlantListingFailedCause,
                                    TroubleshootingStrings.PlantListingFailedSuggestion));
                            } },
                            DialogMessageType.Error, DialogButton.OKAndMore));
                    }
                    else
                    {
                        DialogService.ShowMessage(new DialogMessageSettings(error,
                            ApplicaStrings.Error, DialogMessageType.Error, DialogButton.OK));
                    }
                    return;
                }

                SelectedPlant = Devices.Keys.FirstOrDefault(p => p.ID == PlantName);

                await DispatcherService.ExecuteOnUiThread(async () =>
                {
                    Options.Add(new OptionAdapter(PLANT_KEY, ApplicaStrings.Plants, SelectedPlant.ID, ExecuteSelectPlantOption, false));
                });

                // The device row is added only when a device was connected. Its value is a single
                // space if that device is no longer listed.
                if (!string.IsNullOrWhiteSpace(RemoteDeviceName))
                {
                    error = await UpdateDevices(SelectedPlant, operation);
                    if (!string.IsNullOrWhiteSpace(error))
                    {
                        DebugLogsUtils.WriteLine(ApplicaStrings.Error + ":" + error);
                        DialogService.ShowMessage(new DialogMessageSettings(error,
                            ApplicaStrings.Error, DialogMessageType.Error, DialogButton.OK));
                        return;
                    }

                    SelectedRemoteDevice = Devices[SelectedPlant].FirstOrDefault(d => d.ID == RemoteDeviceName);

                    await DispatcherService.ExecuteOnUiThread(async () =>
                    {
                        Options.Add(new OptionAdapter(DEVICE_KEY, ApplicaStrings.Devices, SelectedRemoteDevice?.ID ?? " ", ExecuteSelectDeviceOption, false));
                    });
                }
            }
            #endregion
        }

        /// <summary>
        /// In changing mode, sets the button to Logout when the selected plant and device are the
        /// current connection, and to Connect otherwise. Outside changing mode only the text
        /// changes and isLogout keeps its value. In changing mode a null selection throws on .ID
        /// and lands in the catch, which also gives Logout.
        /// </summary>
        public void ChangeButtonState()
        {
            try
            {
                if (isChanging)
                {
                    if (SelectedPlant.ID == PlantName && SelectedRemoteDevice.ID == RemoteDeviceName)
                    {
                        ButtonText = ApplicaStrings.Logout;
                        isLogout = true;
                    }
                    else
                    {
                        ButtonText = ApplicaStrings.Connect;
                        isLogout = false;
                    }
                }
                else
                {
                    ButtonText = ApplicaStrings.Connect;
                }
            }
            catch (Exception)
            {
                ButtonText = ApplicaStrings.Logout;
                isLogout = true;
            }
        }

        /// <summary>
        /// Lists the tenant's plants and rebuilds Devices with one null entry per plant ID. Returns
        /// null on success, an empty string when cancelled, and a message otherwise; verbose mode
        /// adds the status and reason or the raw body. Example: on a 401 where the user then signs
        /// in, the request is sent once more. Cancelling the sign-in keeps the 401, which returns
        /// PlantListingFailed.
        /// </summary>
        private async Task<string> UpdatePlants(LoadingOperation operation)
        {
            if (operation.IsCanceled) return string.Empty;

            string response = null;
            HttpResponseMessage httpResponse = null;
            try
            {
                httpResponse = await ArmillaAPI.GetTeraPlants(token, tenant);
                // No token, or one the cloud refuses: the user signs in, then the plants are asked again.
                if (httpResponse.StatusCode == HttpStatusCode.Unauthorized && await SignIn())
                {
                    // The first response is disposed before it is replaced; the finally disposes
                    // whichever response is held last.
                    httpResponse.Dispose();
                    httpResponse = await ArmillaAPI.GetTeraPlants(token, tenant);
                }
                if (httpResponse.StatusCode != HttpStatusCode.OK)
                {
                    if (PlatformService.IsVerboseDebugEnabled)
                        return $"{Environment.NewLine}{(int)httpResponse.StatusCode}:{httpResponse.ReasonPhrase}{Environment.NewLine}{ApplicaStrings.PlantListingFailed}";
                    return ApplicaStrings.PlantListingFailed;
                }
                if (operation.IsCanceled) return string.Empty;
                response = await httpResponse.Content.ReadAsStringAsync();
            }
            catch
            {
                return ApplicaStrings.PlantListingFailed;
            }
            finally
            {
                httpResponse?.Dispose();
            }

            // Cleared before parsing, so a body that fails to parse leaves Devices empty and drops
            // the earlier device lists.
            Devices?.Clear();
            try
            {
                Plant[] plants = JsonConvert.DeserializeObject<CustomResponse<Plant>>(response).Resources;
                foreach (var plant in plants)
                {
                    // When plant IDs repeat, only the first plant with that ID is kept.
                    if (!Devices.Any(tuple => tuple.Key.ID == plant.ID))
                        Devices.Add(plant, null);
                }
            }
            catch
            {
                if (PlatformService.IsVerboseDebugEnabled)
                    return ApplicaStrings.PlantListingFailed + Environment.NewLine + Environment.NewLine + response;
                return ApplicaStrings.PlantListingFailed;
            }

            // An empty plant list returns the NoDeviceAvailable message and hides the content.
            if (Devices.Count > 0)
            {
                IsContentAvailable = true;
                return null;
            }

            IsContentAvailable = false;
            return ApplicaStrings.NoDeviceAvailable;
        }

        /// <summary>
        /// Fetches one plant's devices into Devices[plant], using an empty list when the body has
        /// no resources. The return rule is the same as UpdatePlants, but a 401 is not retried
        /// through SignIn.
        /// </summary>
        private async Task<string> UpdateDevices(Plant plant, LoadingOperation operation)
        {
            if (operation.IsCanceled) return string.Empty;

            string response = null;
            try
            {
                using (HttpResponseMessage httpResponse = await ArmillaAPI.GetDevices(token, tenant, plant.ID))
                {
                    if (httpResponse.StatusCode != HttpStatusCode.OK)
                    {
                        if (PlatformService.IsVerboseDebugEnabled)
                            return $"{Environment.NewLine}{(int)httpResponse.StatusCode}:{httpResponse.ReasonPhrase}{Environment.NewLine}{ApplicaStrings.DeviceListingFailed}";
                        return ApplicaStrings.DeviceListingFailed;
                    }

                    // A cancel at this point leaves Devices[plant] as it was.
                    if (operation.IsCanceled) return string.Empty;
                    response = await httpResponse.Content.ReadAsStringAsync();
                }
            }
            catch
            {
                return ApplicaStrings.DeviceListingFailed;
            }

            try
            {
                CustomResponse<Device> resp = JsonConvert.DeserializeObject<CustomResponse<Device>>(response);
                Devices[plant] = resp?.Resources?.ToList() ?? new List<Device>();
            }
            catch
            {
                if (PlatformService.IsVerboseDebugEnabled)
                    return ApplicaStrings.DeviceListingFailed + Environment.NewLine + Environment.NewLine + response;
                return ApplicaStrings.DeviceListingFailed;
            }

            return null;
        }

        /// <summary>
        /// Fetches the device's models and keeps the one marked IsMain in SelectedModel, or null
        /// when none is marked. A body without resources throws inside the try and returns the
        /// failure message.
        /// </summary>
        private async Task<string> UpdateModels(Plant plant, Device device, LoadingOperation operation)
        {
            if (operation.IsCanceled) return string.Empty;

            string response = null;
            try
            {
                using (HttpResponseMessage httpResponse = await ArmillaAPI.GetModels(token, tenant, plant.ID, device.ID))
                {
                    if (httpResponse.StatusCode != HttpStatusCode.OK)
                    {
                        if (PlatformService.IsVerboseDebugEnabled)
                            return $"{Environment.NewLine}{(int)httpResponse.StatusCode}:{httpResponse.ReasonPhrase}{Environment.NewLine}{ApplicaStrings.ModelListingFailed}";
                        return ApplicaStrings.ModelListingFailed;
                    }

                    if (operation.IsCanceled) return string.Empty;
                    response = await httpResponse.Content.ReadAsStringAsync();
                }
            }
            catch
            {
                return ApplicaStrings.ModelListingFailed;
            }

            try
            {
                CustomResponse<Model> resp = JsonConvert.DeserializeObject<CustomResponse<Model>>(response);
                SelectedModel = resp.Resources.FirstOrDefault(model => model.IsMain);
            }
            catch
            {
                if (PlatformService.IsVerboseDebugEnabled)
                    return ApplicaStrings.ModelListingFailed + Environment.NewLine + Environment.NewLine + response;
                return ApplicaStrings.ModelListingFailed;
            }

            return null;
        }

        /// <summary>
        /// Fetches the device's metrics into SelectedMetrics, which DoConnect turns into parameters
        /// and languages. The return rule is the same as for the other listings.
        /// </summary>
        private async Task<string> UpdateMetrics(Plant plant, Device device, LoadingOperation operation)
        {
            if (operation.IsCanceled) return string.Empty;

            string response = null;
            try
            {
                using (HttpResponseMessage httpResponse = await ArmillaAPI.GetMetrics(token, tenant, plant.ID, device.ID))
                {
                    if (httpResponse.StatusCode != HttpStatusCode.OK)
                    {
                        if (PlatformService.IsVerboseDebugEnabled)
                            return $"{Environment.NewLine}{(int)httpResponse.StatusCode}:{httpResponse.ReasonPhrase}{Environment.NewLine}{ApplicaStrings.MetricListingFailed}";
                        return ApplicaStrings.MetricListingFailed;
                    }

                    if (operation.IsCanceled) return string.Empty;
                    response = await httpResponse.Content.ReadAsStringAsync();
                }
            }
            catch
            {
                return ApplicaStrings.MetricListingFailed;
            }

            try
            {
                CustomResponse<Metric> resp = JsonConvert.DeserializeObject<CustomResponse<Metric>>(response);
                // Replaces any list loaded for an earlier device.
                SelectedMetrics = resp.Resources.ToList();
            }
            catch
            {
                if (PlatformService.IsVerboseDebugEnabled)
                    return ApplicaStrings.MetricListingFailed + Environment.NewLine + Environment.NewLine + response;
                return ApplicaStrings.MetricListingFailed;
            }

            return null;
        }
        #endregion
    }
}
