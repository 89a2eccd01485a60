using System;
using System.Diagnostics;
using System.Net.Sockets;
using System.Reflection;
using System.Threading.Tasks;
using ObvaVex.Commissioning.Mobile.Utils;
using ObvaVex.Components.Services;

namespace ObvaVex.Commissioning.Mobile.Services
{
    /// <summary>
    /// The platform's facts as .NET reports them.
    /// </summary>
    public class DefaultPlatformService : IPlatformService
    {
        /// <inheritdoc />
        public string ApplicationDataDirectory => Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData, Environment.SpecialFolderOption.Create);

        /// <inheritdoc />
        public virtual string AssemblyVersion => Assembly.GetEntryAssembly().GetName().Version.ToString();

        /// <inheritdoc />
        /// <remarks>On when a debugger is attached.</remarks>
        public bool IsVerboseDebugEnabled => Debugger.IsAttached;

        /// <inheritdoc />
        /// <remarks>Tries to open a connection to the cloud's address in the settings.</remarks>
        public async Task<bool> IsConnectedAsync(int timeoutMs = 5000)
        {
            if (!Uri.TryCreate(ApplicationSettings.ArmillaBaseURL, UriKind.Absolute, out Uri cloud))
                return false;
            using (var client = new TcpClient())
            {
                try
                {
                    Task connect = client.ConnectAsync(cloud.Host, cloud.Port);
                    return await Task.WhenAny(connect, Task.Delay(timeoutMs)) == connect && client.Connected;
                }
                catch (Exception)
                {
                    return false;
                }
            }
        }
    }
}
