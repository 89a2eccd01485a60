using ObvaVex.Components.Services;
using ObvaVex.Utils;

namespace ObvaVex.Commissioning
{
    /// <summary>
    /// The app's own folders.
    /// </summary>
    public static class CommissioningConstants
    {
        /// <summary>
        /// Gets the folder of the app's data, the one the platform gives.
        /// </summary>
        public static string ApplicationDataDir => IoC.Instance.Resolve<IPlatformService>().ApplicationDataDirectory;

        /// <summary>
        /// Gets the folder where the diagnostic logs are written before they are uploaded.
        /// </summary>
        public static string DiagnosticLogsDir => PathUtils.Combine(ApplicationDataDir, "DiagnosticLogs");
    }
}
