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
        /// Gets the version of the program.
        /// </summary>
        string AssemblyVersion { get; }

        /// <summary>
        /// Gets whether the diagnostic details are shown to the user.
        /// </summary>
        bool IsVerboseDebugEnabled { get; }

        /// <summary>
        /// Tells whether the internet can be reached.
        /// </summary>
        /// <param name="timeout">The milliseconds to wait for the answer at most.</param>
        Task<bool> IsConnectedAsync(int timeout = 5000);
    }
}
