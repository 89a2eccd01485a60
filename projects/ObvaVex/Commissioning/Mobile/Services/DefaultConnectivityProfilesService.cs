using System.Linq;
using System.Net.NetworkInformation;
using ObvaVex.Components.Services;

namespace ObvaVex.Commissioning.Mobile.Services
{
    /// <summary>
    /// The links to the network as the machine's network interfaces show them.
    /// </summary>
    public class DefaultConnectivityProfilesService : IConnectivityProfilesService
    {
        /// <inheritdoc />
        public bool IsOnWiFi => NetworkInterface.GetAllNetworkInterfaces().Any(n => n.OperationalStatus == OperationalStatus.Up
            && (n.NetworkInterfaceType == NetworkInterfaceType.Wireless80211 || n.NetworkInterfaceType == NetworkInterfaceType.Ethernet));
    }
}
