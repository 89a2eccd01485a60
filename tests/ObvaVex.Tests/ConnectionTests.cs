/*
 * Drives the app's three ways of connecting to the simulated controller: Wi-Fi, cable and
 * Bluetooth. Each test starts the host and connects over one channel. It then checks the resolved
 * workspace's connection type and the device address saved under the registry key
 * AutoConnectDevice. The Wi-Fi test also checks the package downloaded to disk and the loaded
 * profile and alarms. It then copies the app data and starts the launcher as a separate process,
 * to see that a second start reaches the configuration wizard.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using ObvaVex.Commissioning;
using ObvaVex.Commissioning.Mobile.Resources;
using ObvaVex.Commissioning.Mobile.Services;
using ObvaVex.Commissioning.Mobile.UI.ViewModels;
using ObvaVex.Commissioning.ViewModels;
using ObvaVex.Communication;
using ObvaVex.Components.Services;
using Xunit;

namespace ObvaVex.Tests
{
    public class ConnectionTests
    {
        /// <summary>
        /// Resolved from the container on every read, never cached. The cast throws if
        /// WorkspaceDesignerViewModel resolves to another type, and these tests need
        /// MobileWorkspace members such as ConnectionType and ActiveProfile.
        /// </summary>
        private static MobileWorkspace Workspace => (MobileWorkspace)IoC.Instance.Resolve<WorkspaceDesignerViewModel>();

        private static IRegistryService Registry => IoC.Instance.Resolve<IRegistryService>();

        /// <summary>
        /// Opens the connection screen from the side menu's factory, on the default simulator.
        /// </summary>
        private static ConnectionViewModel ConnectionScreen()
        {
            TestHost.Start();
            // Reset before the screen opens, so the connection starts from the simulator's reset
            // state rather than from an earlier test's.
            SimulatedController.ResetAll();
            MasterPageViewModel.ConnectPageViewModelFactory().Appear();
            // Callers here ignore the returned view model and drive the screen through clicks.
            return TestHost.WaitForScreen<ConnectionViewModel>();
        }

        [Fact]
        public void ConnectingByWifiDownloadsTheDevicePackageAndOpensItsHome()
        {
            TestHost.Start();
            // The cached package folder is deleted first, so the File.Exists check below proves
            // that this connection downloaded it and not an earlier run.
            string package = Path.Combine(TestHost.AppData, ".local", "share", "Packages", "1", "SIMDEMO", "1.0");
            if (Directory.Exists(package))
                Directory.Delete(package, true);

            TestHost.ConnectWifi();

            Assert.True(File.Exists(Path.Combine(package, "Web", "index.html")));
            // The SP value of 4 comes from the device, which shows the active profile was loaded
            // from it.
            Assert.Equal("4", Workspace.ActiveProfile.Parameters.First(p => p.Name == "SP").Value);
            Assert.Contains(Workspace.LoadAlarmsDataActive(), a => a.Description == "High temperature");
            // The Boolean result is ignored; the assert on device is what catches a missing or
            // wrong address.
            Registry.TryGetValue("AutoConnectDevice", out string device);
            Assert.Equal("localhost:4122", device);

            // The next start reconnects to it: the program started again, as the launcher does, on a copy of the app's data.
            string next = Path.Combine(TestHost.AppData, "next-start");
            // The filter is a substring test on the full path, so any file with "cloud" anywhere
            // in its path stays out of the copy, while the registry and package files go along.
            foreach (var file in Directory.GetFiles(TestHost.AppData, "*", SearchOption.AllDirectories).Where(f => !f.Contains("cloud")))
            {
                var target = Path.Combine(next, Path.GetRelativePath(TestHost.AppData, file));
                Directory.CreateDirectory(Path.GetDirectoryName(target));
                File.Copy(file, target);
            }
            // The launcher runs as a child dotnet process on the copied folder, with --cloud-port
            // 0 passed to it. Standard output is redirected so the loop below can read the screen
            // headers it prints.
            var start = new ProcessStartInfo("dotnet", $"\"{Path.Combine(AppContext.BaseDirectory, "Launcher.dll")}\" --app-data \"{next}\" --cloud-port 0") { RedirectStandardOutput = true, RedirectStandardInput = true };
            using (var program = Process.Start(start))
            {
                try
                {
                    string line;
                    // Reads lines until the wizard's header appears or the stream ends. ReadLine
                    // returns null at end of stream, and the NotNull assert then reports that as a
                    // failure.
                    while ((line = program.StandardOutput.ReadLine()) != null && line != $"== {ApplicaStrings.ConfigurationWizard} ==")
                    {
                    }
                    Assert.NotNull(line);
                }
                finally
                {
                    // Kill(true) also ends the launcher's child processes, and runs whether the
                    // assert passed or threw.
                    program.Kill(true);
                }
            }
        }

        [Fact]
        public void ConnectingByCableReachesTheSimulatorOnItsSerialPort()
        {
            ConnectionScreen();

            TestHost.Click(ApplicaStrings.Cable);

            // A DynamicUIViewModel behind the current screen is taken as the sign that connecting
            // has finished.
            TestHost.WaitFor(() => TestHost.Screen.BindingContext is DynamicUIViewModel);
            // The cable button maps to ConnectionType.Usb, and the saved address is the
            // simulator's serial port.
            Assert.Equal(ConnectionType.Usb, Workspace.ConnectionType);
            Registry.TryGetValue("AutoConnectDevice", out string device);
            Assert.Equal(SimulatedController.SerialPort, device);
        }

        [Fact]
        public void ConnectingByBluetoothReachesTheSimulatorUnderItsId()
        {
            ConnectionScreen();

            TestHost.Click(ApplicaStrings.Bluetooth);

            TestHost.WaitFor(() => TestHost.Screen.BindingContext is DynamicUIViewModel);
            Assert.Equal(ConnectionType.Bluetooth, Workspace.ConnectionType);
            Registry.TryGetValue("AutoConnectDevice", out string device);
            // The Bluetooth id is saved in its string form, so it is compared through ToString.
            Assert.Equal(SimulatedController.BluetoothId.ToString(), device);
        }
    }
}
