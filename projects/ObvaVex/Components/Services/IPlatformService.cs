using System.Threading.Tasks;

namespace ObvaVex.Components.Services
{
    /// <summary>
    /// Facts of the platform the program runs on.
    /// </summary>
    public interface IPlatformService
    {
        /// <summary>
        /// Gets the folder of the program's own data.
        /// </summary>
        string ApplicationDataDirectory { get; }

        /// <summary>
        /// Gets the version of the app, such as "1.2.3.0".
        /// </summary>
        string AssemblyVersion { get; }

        /// <summary>
        /// Gets whether errors are shown with their details, as a developer wants them.
        /// </summary>
        bool IsVerboseDebugEnabled { get; }

        /// <summary>
        /// Tells whether the cloud can be reached.
        /// </summary>
        /// <param name="timeoutMs">How long to try, in milliseconds.</param>
        Task<bool> IsConnectedAsync(int timeoutMs = 5000);
    }
}
