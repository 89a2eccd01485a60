/*
 * Drives the landing screen that runs application startup. The constructor subscribes to the
 * workspace load event, and that handler sets the menu subtitle for the stored connection type and
 * opens the home page. OnAppearing starts a background task that uploads logs, checks for content
 * updates and raises news notifications. It then restores the unit zone, ensures a .nomedia file,
 * refreshes the minimum app version and logs analytics. Finally it opens a forced-update page,
 * starts an autoconnect, or opens home directly. During autoconnect, completion of loading
 * operations is tracked through PropertyChanged, and home opens once at most one operation is
 * left.
 */
using ObvaVex.Commissioning.Mobile.ViewModels.BaseClasses;
using ObvaVex.Commissioning.ViewModels;
using ObvaVex.Communication;
using ObvaVex.Components;
using ObvaVex.Components.Commands;
using ObvaVex.Components.Services;
using ObvaVex.Targeting;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Threading.Tasks;
using System.Windows.Input;
using ObvaVex.Commissioning.Mobile.Utils;
using Xamarin.Essentials;
using Newtonsoft.Json;
using ObvaVex.Commissioning.Mobile.Services;
using ObvaVex.Commissioning.Services;
using ObvaVex.Commissioning.Services.Contracts;
using ObvaVex.Commissioning.Mobile.Services.Contracts;
using ObvaVex.Commissioning.Mobile.Resources;
using ObvaVex.Commissioning.Mobile.ViewModels;
using ObvaVex.Utils;
using ObvaVex.CloudServices;

namespace ObvaVex.Commissioning.Mobile.UI.ViewModels
{
    public class LandingViewModel : BaseMobileNavigableViewModel
    {
        /// <summary>
        /// Both services are resolved from the container when the view model is constructed, not on
        /// each use.
        /// </summary>
        readonly IRegistryService RegistryService = IoC.Instance.Resolve<IRegistryService>();
        readonly ConversionService ConversionService = IoC.Instance.Resolve<ConversionService>();

        /// <summary>
        /// The field is static, so it is shared by every instance; OnAppearing clears it as its
        /// first step.
        /// </summary>
        public static bool ShowLanding = true;

        /// <summary>
        /// Starts as the loading text and switches to the connecting text once an autoconnect
        /// begins.
        /// </summary>
        string text = ApplicaStrings.Loading;
        public string Text
        {
            get => text;
            set => SetProperty(ref text, value);
        }
        /// <summary>
        /// Set to true only during autoconnect, and only when the stored developer login flag is
        /// true.
        /// </summary>
        bool isCancelVisible;
        public bool IsCancelVisible
        {
            get => isCancelVisible;
            set => SetProperty(ref isCancelVisible, value);
        }

        DelegateCommand cancelCommand;
        /// <summary>
        /// The command is created on first access and reused afterwards.
        /// </summary>
        public ICommand Cancel => cancelCommand ?? (cancelCommand = new DelegateCommand(ExecuteCancel));

        public LandingViewModel() : base()
        {
            // The force-update and no-autoconnect branches of OnAppearing remove this handler
            // again, so it is left in place only when an autoconnect is started.
            MobileWorkspace.LoadCompleted += MobileWorkspace_LoadCompleted;
        }
        private void MobileWorkspace_LoadCompleted(object sender, EventArgs e)
        {
            // Unsubscribing first keeps a later raise of the event from running this startup work
            // a second time.
            MobileWorkspace.LoadCompleted -= MobileWorkspace_LoadCompleted;

            // A missing key yields None, and the switch has no case for None, so the subtitle is
            // then left unchanged.
            RegistryService.TryGetValue("AutoConnectType", out ConnectionType autoConnectType, ConnectionType.None);
            switch (autoConnectType)
            {
                case ConnectionType.Usb:
                    MobileWorkspace.MenuTitle = string.Empty;
                    MobileWorkspace.MenuSubTitle = MobileWorkspace.ActiveProfile.Name;
                    break;
                case ConnectionType.Remote:
                    MobileWorkspace.MenuSubTitle = RemotePlantsViewModel.RemoteDeviceName;
                    break;
                case ConnectionType.Http:
                case ConnectionType.Modbus:
                    MobileWorkspace.MenuSubTitle = MobileWorkspace.ActiveProfile.Name;
                    // This task is not awaited. System errors are uploaded only when the
                    // register-device flag for this serial number is set, or when the token comes
                    // back empty or whitespace.
                    Task.Run(async () =>
                    {
                        string token = await MobileWorkspace.GetToken();
                        RegistryService.TryGetValue(RegistryKeys.GetProductKey("AskRegisterDevice", MobileWorkspace.DeviceInfo.SerialNumber), out bool completed, false);
                        if (completed || string.IsNullOrWhiteSpace(token))
                        {
                            await Task.Run(ApplicationUtils.UploadDeviceSystemErrors);
                        }
                    });
                    break;
            }

            // Home is opened on a worker thread without awaiting it; a null factory result simply
            // skips the call.
            _ = Task.Run(() =>
            {
                MasterPageViewModel.HomeViewModelFactory()?.Appear();
            });
        }

        /// <summary>
        /// OnAutoconnect is invoked only when the autoconnect branch is taken, before the
        /// connection attempt starts.
        /// </summary>
        public async Task OnAppearing(Action OnAutoconnect)
        {
            ShowLanding = false;
            // The task result is discarded, so startup continues immediately and exceptions inside
            // the task never reach this method.
            _ = Task.Run(async () =>
            {
                await ApplicationUtils.UploadDeviceSystemErrors();
                await ApplicationUtils.UploadCrashLogs();
                // The update notification carries the packets manager view as its landing page, so
                // tapping it opens that view.
                if (await ApplicationUtils.CheckForCloudUpdates(skipCheck: false))
                {
                    IoC.Instance.Resolve<INotificationService>()?.Notify(
                        title: ApplicaStrings.UpdateAvailable,
                        body: string.Empty,
                        notificationId: Constants.ContentUpdateAvailableNotificationID,
                        pageKey: Constants.ContentUpdateAvailableNotificationID,
                        group: string.Empty,
                        new Dictionary<string, string>()
                        {
                            {Constants.NotificationLandingPageKey,nameof(PacketsManagerViewModel) }
                        });
                }

                // NEWSFEED
                await NewsViewModel.DownloadAndCacheNewsFeed();
                IRegistryService service = IoC.Instance.Resolve<IRegistryService>();
                var feedCache = NewsViewModel.ParseCachedNewsFeed(service);
                var broadcastCache = NewsViewModel.ParseCachedNewsFeedBroadcast(service);
                // The stored date defaults to 0, so on first run only the seven-day window limits
                // notifications; each category flag defaults to enabled.
                service.TryGetValue("NewsFeedLastNotificationDate", out ulong lastFeedNotificationDate, 0);
                service.TryGetValue(RegistryKeys.GetProductKey("NewsFeed", "NotificationKeyApps"), out bool appsValue, true);
                service.TryGetValue(RegistryKeys.GetProductKey("NewsFeed", "NotificationKeyMaintenance"), out bool maintenanceValue, true);
                service.TryGetValue(RegistryKeys.GetProductKey("NewsFeed", "NotificationKeyMarketing"), out bool marketingValue, true);

                IEnumerable<NewsItem> notifyItems = feedCache?.Items ?? new NewsItem[0];
                // Union also drops items that compare equal under NewsItem's default equality,
                // including duplicates within a single feed.
                notifyItems = notifyItems.Union(broadcastCache?.Items ?? new NewsItem[0]);
                // Example: with the last notified date at 1000 and the cutoff seven days ago at
                // 900, an item dated 950 is dropped as already notified. An item dated 1200 in
                // category "Apps" passes only if app notifications are enabled. Any category other
                // than Apps or Maintenance follows the marketing flag.
                notifyItems = notifyItems.Where(item =>
                {
                    if (item.PubDate <= lastFeedNotificationDate)
                        return false;
                    if (item.PubDate < DateAndTime.ToSeconds(DateTime.UtcNow.AddDays(-7)))
                        return false;

                    switch (item.Category)
                    {
                        case "Apps":
                            return appsValue;
                        case "Maintenance":
                            return maintenanceValue;
                        default:
                            return marketingValue;
                    }
                });
                // Items are notified oldest first, and each date is stored right after its
                // notification. If the loop stops partway, the stored date matches the last item
                // actually shown.
                foreach (var item in notifyItems.OrderBy(i => i.PubDate).ToList())
                {
                    var pageArgs = new Dictionary<string, string>
                    {
                        { Constants.NotificationLandingPageKey, nameof(NewsViewModel)},
                        { Constants.NotificationIDKey, item.Guid}
                    };
                    // The notification id is the CRC of the parsed GUID cast to int. Guid.Parse
                    // throws on a value that is not a GUID, which ends this background task.
                    IoC.Instance.Resolve<INotificationService>()?.Notify(
                        title: item.Title,
                        body: string.IsNullOrWhiteSpace(item.Preview) ? item.Description : item.Preview,
                        notificationId: (int)Guid.Parse(item.Guid).CalculateCrc(),
                        pageKey: Constants.NewsFeedNotificationID,
                        group: ApplicaStrings.News,
                        parameters: pageArgs);

                    if (item.PubDate > lastFeedNotificationDate)
                        service.TrySetValue("NewsFeedLastNotificationDate", item.PubDate);
                }
                // NEWSFEED
            });

            #region CONVERSION ZONE
            // A stored zone id that matches no available zone leaves the current conversion zone
            // unchanged.
            if (RegistryService.TryGetValue("ContentUoM", out string storedUoM))
            {
                var index = ConversionService.AvailableZones.IndexOf(z => z.Id == storedUoM);
                if (index >= 0)
                    ConversionService.ConversionZone = ConversionService.AvailableZones[index];
            }
            #endregion

            //Create the .nomedia marker file in the application data folder
            var noMediaControlFile = PathUtils.Combine(CommissioningConstants.ApplicationDataDir, ".nomedia");
            // Dispose closes the handle returned by File.Create at once, leaving an empty marker
            // file.
            if (!File.Exists(noMediaControlFile))
            {
                File.Create(noMediaControlFile).Dispose();
            }

            var version = PlatformService.AssemblyVersion;
            try
            {
                // The whole response body is stored as the minimum version. A non-OK status keeps
                // the earlier stored value, and any exception is swallowed, so startup goes on
                // offline using whatever value was saved before.
                using (HttpResponseMessage response = await ContentManagerApi.ExtraDownload($"feed/{ApplicationConstants.AppName}-{DeviceInfo.Platform}.txt", ApplicationSettings.ArmillaPublicTenant ?? "shared.tenant.example", 5000))
                {
                    if (response.StatusCode == HttpStatusCode.OK)
                    {
                        var strminversion = await response.Content.ReadAsStringAsync();
                        RegistryService.TrySetValue("MinAppVersion", strminversion);
                    }
                }
            }
            catch (Exception) { }

            // Stores the local time of this check.
            RegistryService.TrySetValue("CheckAppVersion", DateTime.Now);

            RegistryService.TryGetValue("AutoConnectStatus", out bool AutoConnectStatus, ApplicationConstants.EnableAutoConnect);
            RegistryService.TryGetValue("AutoConnectType", out ConnectionType AutoConnectType, ConnectionType.None);
            RegistryService.TryGetValue("AutoConnectDevice", out string autoconnectProductKey, null);
            RegistryService.TryGetValue("AutoPacketUpdate", out AutoUpdatePackageStatus AutoPacketUpdate, AutoUpdatePackageStatus.None);
            // None counts as never set, so it is replaced by the configured default and written
            // back before it is reported to analytics.
            if (AutoPacketUpdate == AutoUpdatePackageStatus.None)
            {
                AutoPacketUpdate = ApplicationConstants.AutoUpdatePackageDefaultValue;
                RegistryService.TrySetValue("AutoPacketUpdate", AutoPacketUpdate);
            }
            IFirebaseAnalyticsService firebaseService = IoC.Instance.Resolve<IFirebaseAnalyticsService>();
            firebaseService.SetUserId(MobileWorkspace.DEV_GUID);
            firebaseService.PutString("pribero_Startup_autoconnect", $"{AutoConnectStatus}");
            firebaseService.PutString("pribero_Startup_autoupdate_packet", $"{AutoPacketUpdate}");
            firebaseService.LogEvent("Action_Startup");


            RegistryService.TryGetValue("MinAppVersion", out string minAppVersion, "0.0.0.0");

            if (ApplicationUtils.CompareVersion(version, minAppVersion) < 0)
            {
                // Removing the handler here keeps the load event from opening the home page behind
                // the modal update page.
                MobileWorkspace.LoadCompleted -= MobileWorkspace_LoadCompleted;
                var model = IoC.Instance.Resolve<ForceAppUpdateViewModel>();
                model.IsModal = true;
                model.Appear();
            }
            else
            {
                //Try to autoconnect
                if (AutoConnectStatus && AutoConnectType != ConnectionType.None && (!string.IsNullOrWhiteSpace(autoconnectProductKey) || AutoConnectType == ConnectionType.Usb))
                {
                    OnAutoconnect?.Invoke();
                    Text = ApplicaStrings.Connecting_;
                    IoC.Instance.Resolve<IRegistryService>().TryGetValue("LoggedAsDeveloper", out bool devValue, false);
                    if (devValue)
                    {
                        IsCancelVisible = true;
                    }
                    var operation = new LoadingOperation(ApplicaStrings.PleaseWait, ApplicaStrings.Connecting, 0, -1);
                    operation.Hidden = true;

                    await LoadingService.ExecuteOperationAsync(operation, async () =>
                    {
                        // The subscription is made inside the operation body, so
                        // Operation_PropertyChanged sees this operation's completion and opens
                        // home from there.
                        operation.PropertyChanged += Operation_PropertyChanged;
                        await new ConnectionViewModel().Reconnect(operation);
                    });
                }
                else
                {
                    // Without autoconnect, the load handler is removed and home opens directly, so
                    // it is not opened twice.
                    MobileWorkspace.LoadCompleted -= MobileWorkspace_LoadCompleted;
                    MasterPageViewModel.HomeViewModelFactory()?.Appear();
                }
            }
        }

        private void Operation_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // The handler only acts when the IsCompleted property changes and is now true; other
            // property changes are ignored.
            if (e.PropertyName == nameof(LoadingOperation.IsCompleted) && (sender as LoadingOperation).IsCompleted)
            {
                (sender as LoadingOperation).PropertyChanged -= Operation_PropertyChanged;
                MobileLoadingService loadingService = IoC.Instance.Resolve<ILoadingService>() as MobileLoadingService;
                /*
                 * This could be executed multiple times, this is correct, if nothing is needed
                 */
                foreach (var item in loadingService.Operations)
                {
                    item.PropertyChanged -= Operation_PropertyChanged;
                    item.PropertyChanged += Operation_PropertyChanged;
                }

                // Home opens only when at most one operation is listed. Example: with two listed
                // nothing happens, and the later completion, now seeing one or none, opens home.
                if (loadingService.Operations.Count <= 1)
                {
                    MasterPageViewModel.HomeViewModelFactory()?.Appear();
                }
            }
                
        }

        /// <summary>
        /// Every current operation is only flagged as canceled; stopping the work is left to the
        /// operations themselves.
        /// </summary>
        private void ExecuteCancel()
        {
            (IoC.Instance.Resolve<ILoadingService>() as MobileLoadingService).Operations.ForEach(op => op.IsCanceled = true);
        }
    }
}
