using System;
using System.IO;
using ObvaVex.Commissioning.Mobile.Droid.Services;

namespace ObvaVex.Tests
{
    /// <summary>
    /// Plays the host's part, as the start does: the app data folder in a folder of its own, and the
    /// phone's services found in their assembly.
    /// </summary>
    internal static class TestHost
    {
        static TestHost()
        {
            AppData = Path.Combine(Path.GetTempPath(), "obvavex-tests-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(AppData);
            Environment.SetEnvironmentVariable("XDG_DATA_HOME", AppData);
            IoC.Instance.AddCustomAssembly(typeof(SerialService).Assembly);
        }

        /// <summary>
        /// Gets the app data folder.
        /// </summary>
        public static string AppData { get; }

        /// <summary>
        /// Makes sure the host is set up.
        /// </summary>
        public static void Start()
        {
        }
    }
}
