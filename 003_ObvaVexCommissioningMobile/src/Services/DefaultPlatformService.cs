using System;
using System.Net.NetworkInformation;
using System.Reflection;
using System.Threading.Tasks;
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
        public string AssemblyVersion => (Assembly.GetEntryAssembly() ?? typeof(DefaultPlatformService).Assembly).GetName().Version?.ToString();

        /// <inheritdoc />
        public bool IsVerboseDebugEnabled => false;

        /// <inheritdoc />
        /// <remarks>A network that is up counts as the internet; nothing is sent to find out.</remarks>
        public Task<bool> IsConnectedAsync(int timeout = 5000) => Task.FromResult(NetworkInterface.GetIsNetworkAvailable());
    }
}
