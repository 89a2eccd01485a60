using ObvaVex.Commissioning.Mobile.Resources;
using ObvaVex.Commissioning.Mobile.ViewModels.BaseClasses;
using ObvaVex.Components.Services;

namespace ObvaVex.Commissioning.Mobile.UI.ViewModels
{
    /// <summary>
    /// The app's settings screen.
    /// </summary>
    public class SettingsViewModel : BaseMobileNavigableViewModel
    {
        /// <summary>
        /// Class constructor.
        /// </summary>
        public SettingsViewModel()
        {
            PageTitle = ApplicaStrings.Settings;
        }

        private static IRegistryService Registry => IoC.Instance.Resolve<IRegistryService>();

        /// <summary>
        /// Gets whether the app offers to connect again to the last device on start.
        /// </summary>
        public bool IsAutoConnectVisible => ApplicationConstants.EnableAutoConnect;

        /// <summary>
        /// Gets or sets whether the app connects again to the last device on start.
        /// </summary>
        public bool AutoConnect
        {
            get
            {
                Registry.TryGetValue("AutoConnectStatus", out bool status, ApplicationConstants.EnableAutoConnect);
                return status;
            }
            set
            {
                Registry.TrySetValue("AutoConnectStatus", value);
                OnPropertyChanged();
            }
        }

        /// <summary>
        /// Gets whether the app offers to download the newer versions of its packages by itself.
        /// </summary>
        public bool IsAutoPacketUpdateVisible => ApplicationConstants.EnableAutoUpdatePackage;

        /// <summary>
        /// Gets the choices of the packages' update.
        /// </summary>
        public AutoUpdatePackageStatus[] AutoPacketUpdates { get; } = { AutoUpdatePackageStatus.OnDemand, AutoUpdatePackageStatus.WiFiOnly, AutoUpdatePackageStatus.Always };

        /// <summary>
        /// Gets or sets when the app downloads the newer versions of its packages by itself.
        /// </summary>
        public AutoUpdatePackageStatus AutoPacketUpdate
        {
            get
            {
                Registry.TryGetValue("AutoPacketUpdate", out AutoUpdatePackageStatus status, ApplicationConstants.AutoUpdatePackageDefaultValue);
                return status;
            }
            set
            {
                Registry.TrySetValue("AutoPacketUpdate", value);
                OnPropertyChanged();
            }
        }
    }
}
