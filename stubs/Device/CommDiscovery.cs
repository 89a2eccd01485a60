// Stand-in for the controller's communication library: the LAN scan for controllers. It makes no network traffic:
// the only controller "found" is the default simulator on 127.0.0.1.
namespace ObvaVex.Communication
{
    /// <summary>
    /// Finds controllers on the local network.
    /// </summary>
    public static class CommDiscovery
    {
        #region [Methods]

        /// <summary>
        /// Scans for controllers; here it finds the default simulator only.
        /// </summary>
        /// <param name="timeout">The scan time in seconds; the simulation answers at once.</param>
        /// <returns>The controllers found.</returns>
        public static FoundDevice[] Discovery(int timeout)
        {
            return new[] { new FoundDevice(SimulatedController.Default.Name, "127.0.0.1") };
        }

        #endregion

        #region [Nested types]

        /// <summary>
        /// A controller found by a scan.
        /// </summary>
        public class FoundDevice
        {
            /// <summary>
            /// Initializes a new instance of the <see cref="FoundDevice" /> class.
            /// </summary>
            public FoundDevice(string name, string ipAddress)
            {
                this.Name = name;
                this.IPAddress = ipAddress;
            }

            /// <summary>Gets the controller's name.</summary>
            public string Name { get; }

            /// <summary>Gets the controller's IP address.</summary>
            public string IPAddress { get; }
        }

        #endregion
    }
}
