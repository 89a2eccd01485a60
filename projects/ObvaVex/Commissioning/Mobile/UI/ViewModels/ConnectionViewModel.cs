using System.Threading.Tasks;
using System.Windows.Input;
using ObvaVex.Commissioning.Mobile.Resources;
using ObvaVex.Commissioning.Mobile.ViewModels.BaseClasses;
using ObvaVex.Components.Commands;
using ObvaVex.Components.Services;

namespace ObvaVex.Commissioning.Mobile.UI.ViewModels
{
    /// <summary>
    /// The connection screen: the local links (cable, Bluetooth, Wi-Fi) and the remote tab with the
    /// cloud's plants; it also reconnects to the last device on start.
    /// </summary>
    public class ConnectionViewModel : BaseMobileNavigableViewModel
    {
        #region Attributes

        private RemotePlantsViewModel remotePlants;
        private ICommand connectUsb;
        private ICommand connectBluetooth;
        private ICommand connectWifi;

        #endregion
        #region Constructors

        /// <summary>
        /// Class constructor.
        /// </summary>
        public ConnectionViewModel()
        {
            PageTitle = ApplicaStrings.Connect;
        }

        #endregion
        #region Properties

        /// <summary>
        /// Gets the remote tab.
        /// </summary>
        public RemotePlantsViewModel RemotePlants => remotePlants ?? (remotePlants = new RemotePlantsViewModel());

        /// <summary>
        /// Gets the command that connects through the cable.
        /// </summary>
        public ICommand ConnectUsb => connectUsb ?? (connectUsb = new DelegateCommand(() => Connect(ConnectionType.Usb)));

        /// <summary>
        /// Gets the command that connects through Bluetooth.
        /// </summary>
        public ICommand ConnectBluetooth => connectBluetooth ?? (connectBluetooth = new DelegateCommand(() => Connect(ConnectionType.Bluetooth)));

        /// <summary>
        /// Gets the command that connects through Wi-Fi.
        /// </summary>
        public ICommand ConnectWifi => connectWifi ?? (connectWifi = new DelegateCommand(() => Connect(ConnectionType.Http)));

        /// <summary>
        /// Gets whether the screen changes the device of an open connection.
        /// </summary>
        protected virtual bool IsChanging => false;

        #endregion
        #region Methods

        /// <summary>
        /// Fills the remote tab when the screen shows.
        /// </summary>
        public override void Initialize()
        {
            base.Initialize();
            if (ApplicationConstants.RemoteSupport)
                _ = RemotePlants.Init(IsChanging, null, false);
        }

        /// <summary>
        /// Connects again to the last device, through the link stored with it.
        /// </summary>
        public async Task Reconnect(LoadingOperation operation)
        {
            var registry = IoC.Instance.Resolve<IRegistryService>();
            registry.TryGetValue("AutoConnectType", out ConnectionType type, ConnectionType.None);
            registry.TryGetValue("AutoConnectDevice", out string device, null);
            if (type == ConnectionType.Remote)
                await RemotePlants.Init(false, operation, true);
            else
                await MobileWorkspace.ConnectLocal(type, device, operation);
        }

        /// <summary>
        /// Connects through a local link to the device the link finds, then opens its home.
        /// </summary>
        private void Connect(ConnectionType type)
        {
            var operation = new LoadingOperation(ApplicaStrings.PleaseWait, ApplicaStrings.Connecting, 0, -1);
            _ = LoadingService.ExecuteOperationAsync(operation, async () =>
            {
                await MobileWorkspace.ConnectLocal(type, null, operation);
                if (MobileWorkspace.DataLoaded)
                    MasterPageViewModel.HomeViewModelFactory()?.Appear();
            });
        }

        #endregion
    }
}
