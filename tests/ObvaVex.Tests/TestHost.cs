using System;
using System.IO;
using System.Net;
using System.Net.Sockets;
using ObvaVex.Commissioning.DataModels;
using ObvaVex.Commissioning.Mobile.Droid.Services;
using Xunit;

// The tests share one simulated controller and one workspace, as the program does.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace ObvaVex.Tests
{
    /// <summary>
    /// Plays the host's part, as the start does: the app data folder in a folder of its own, the settings
    /// INI there with the local web server on a free port, and the phone's services found in their assembly.
    /// </summary>
    internal static class TestHost
    {
        static TestHost()
        {
            AppData = Path.Combine(Path.GetTempPath(), "obvavex-tests-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(AppData);
            Environment.SetEnvironmentVariable("XDG_DATA_HOME", AppData);
            IoC.Instance.AddCustomAssembly(typeof(SerialService).Assembly);
            var listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            LocalPort = ((IPEndPoint)listener.LocalEndpoint).Port;
            listener.Stop();
            File.WriteAllText(WorkspacePathsProvider.ApplicationSettingsPath, $"[LOCALSERVER]\nPort={LocalPort}\n");
        }

        /// <summary>
        /// Gets the local web server's port.
        /// </summary>
        public static int LocalPort { get; }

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
