namespace ObvaVex.Components.Services
{
    /// <summary>
    /// The kinds of link through which the phone reaches the network.
    /// </summary>
    public interface IConnectivityProfilesService
    {
        /// <summary>
        /// Gets whether the phone reaches the network through Wi-Fi or a cable, not through the mobile network.
        /// </summary>
        bool IsOnWiFi { get; }
    }
}
