/*
 * Checks the app's cloud work against the cloud folders under TestHost.CloudData and the app's
 * local data. It covers uploading queued crash logs and device errors, and finding, notifying and
 * downloading a newer device package. WithNewerPackage sets up the state each package test needs:
 * a local version 1 package, the cloud copy edited to version 2, the product's check key reset and
 * the chosen update mode. It restores the cloud file and the mode afterwards. Registry values are
 * global to the app, so every test restores what it changed in a finally block.
 */
using System;
using System.IO;
using System.Linq;
using ObvaVex.Commissioning;
using ObvaVex.Commissioning.Mobile;
using ObvaVex.Commissioning.Mobile.Droid.Services;
using ObvaVex.Commissioning.Mobile.Resources;
using ObvaVex.Commissioning.Mobile.Services;
using ObvaVex.Commissioning.Mobile.UI.ViewModels;
using ObvaVex.Commissioning.Mobile.Utils;
using ObvaVex.Commissioning.ViewModels;
using ObvaVex.Components.Services;
using Xunit;

namespace ObvaVex.Tests
{
    public class CloudTests
    {
        /// <summary>
        /// Queued files are written under the user's documents folder, in the subfolder named by
        /// each queue.
        /// </summary>
        private static readonly string Documents = Environment.GetFolderPath(Environment.SpecialFolder.MyDocuments);

        private static IRegistryService Registry => IoC.Instance.Resolve<IRegistryService>();

        /// <summary>
        /// The cloud folder where uploaded logs and error files are expected to land.
        /// </summary>
        private static string Extra => Path.Combine(TestHost.CloudData, "armilla", "content", "public", "extra");

        private static string CloudPackage => Path.Combine(TestHost.CloudData, "armilla", "content", "public", "packages", "1", "SIMDEMO", "1.0", "package.json");

        private static string LocalPackage => Path.Combine(TestHost.AppData, ".local", "share", "Packages", "1", "SIMDEMO", "1.0", "package.json");

        /// <summary>
        /// Runs a test with the device's package kept on the phone, the cloud holding a newer one not notified yet,
        /// and the way packages are updated; then puts the cloud's package and the way back.
        /// </summary>
        private static void WithNewerPackage(AutoUpdatePackageStatus update, Action test)
        {
            // Deleting the local package folder makes the connection below install the cloud's
            // version 1 afresh, so every test starts from version 1.
            if (File.Exists(LocalPackage))
                Directory.Delete(Path.GetDirectoryName(LocalPackage), true);
            TestHost.ConnectWifi();
            string package = File.ReadAllText(CloudPackage);
            // The version is edited as text. The local copy is later matched without the space
            // ("\"Version\":2"), so the app writes it in another format than this file.
            File.WriteAllText(CloudPackage, package.Replace("\"Version\": 1", "\"Version\": 2"));
            // Setting this product's ContentUpdateCheck key to 0 lets the coming check treat the
            // newer package as not yet notified.
            Registry.TrySetValue(RegistryKeys.GetProductKey("ContentUpdateCheck", "1", "SIMDEMO", "1.0"), 0);
            // The current mode is saved before the test's mode replaces it, and put back in
            // finally.
            Registry.TryGetValue("AutoPacketUpdate", out AutoUpdatePackageStatus former);
            Registry.TrySetValue("AutoPacketUpdate", update);
            try
            {
                test();
            }
            finally
            {
                // Only the cloud file and the mode are restored; the local package may be left at
                // version 2.
                File.WriteAllText(CloudPackage, package);
                Registry.TrySetValue("AutoPacketUpdate", former);
            }
        }

        /// <summary>
        /// Queues a file where the app keeps what it uploads at its start.
        /// </summary>
        private static string Queue(string folder, string name)
        {
            // The file's content is its own name, which is enough to tell the queued files apart.
            string file = Path.Combine(Documents, folder, name);
            Directory.CreateDirectory(Path.GetDirectoryName(file));
            File.WriteAllText(file, name);
            return file;
        }

        /// <summary>
        /// Counts notifications that mention an available update. Tests compare against a count
        /// taken beforehand, since earlier tests may already have added some.
        /// </summary>
        private static int UpdateNotifications => NotificationService.Notified.Count(n => n.Contains(ApplicaStrings.UpdateAvailable));

        [Fact]
        public void TheLandingUploadsQueuedLogsAndNotifiesOrDownloadsANewerPackage()
        {
            WithNewerPackage(AutoUpdatePackageStatus.OnDemand, () =>
            {
                ((MobileWorkspace)IoC.Instance.Resolve<WorkspaceDesignerViewModel>()).Close(true).Wait();
                string crash = Queue("CrashLogsQueue", "20250101120000000.txt");
                string error = Queue("DeviceSystemErrors", "error.xml");
                int notified = UpdateNotifications;
                Registry.TryGetValue("AutoConnectStatus", out bool autoConnect, ApplicationConstants.EnableAutoConnect);
                Registry.TrySetValue("AutoConnectStatus", false);
                try
                {
                    // The landing screen shown as at the start, away from a device.
                    var landing = IoC.Instance.Resolve<LandingViewModel>();
                    landing.ShowInChildPage = false;
                    landing.Appear();
                    // Uploading and notifying both happen when the landing screen appears; the
                    // growing notification count marks the point where the checks can begin.
                    TestHost.WaitFor(() => UpdateNotifications > notified);
                    Assert.True(File.Exists(Path.Combine(Extra, "crash-logs", "20250101120000000.txt")));
                    Assert.True(File.Exists(Path.Combine(Extra, "device-system-errors", "error.xml")));
                    Assert.False(File.Exists(crash) || File.Exists(error));
                    // Under OnDemand a newer package is only notified, so the local copy stays at
                    // version 1.
                    Assert.Contains("\"Version\":1", File.ReadAllText(LocalPackage));

                    // Switching to Always and resetting the check key again makes the second
                    // landing download version 2 by itself.
                    Registry.TrySetValue("AutoPacketUpdate", AutoUpdatePackageStatus.Always);
                    Registry.TrySetValue(RegistryKeys.GetProductKey("ContentUpdateCheck", "1", "SIMDEMO", "1.0"), 0);
                    landing = IoC.Instance.Resolve<LandingViewModel>();
                    landing.ShowInChildPage = false;
                    landing.Appear();
                    TestHost.WaitFor(() => File.Exists(LocalPackage) && File.ReadAllText(LocalPackage).Contains("\"Version\":2"));
                }
                finally
                {
                    Registry.TrySetValue("AutoConnectStatus", autoConnect);
                }
            });
        }

        [Fact]
        public void AnUploadTheCloudRefusesStaysQueuedForTheNextStart()
        {
            TestHost.Start();
            string crash = Queue("CrashLogsQueue", Path.Combine("app", "refused.txt"));
            string error = Queue("DeviceSystemErrors", "refused.xml");
            // The cloud cannot store them: folders stand where their files go.
            var blocks = new[] { Path.Combine(Extra, "crash-logs", "app", "refused.txt"), Path.Combine(Extra, "device-system-errors", "refused.xml") };
            foreach (var block in blocks)
                Directory.CreateDirectory(block);

            // With directories standing at the target paths, both uploads must return false and
            // keep their queued files.
            Assert.False(ApplicationUtils.UploadDeviceSystemErrors().Result);
            Assert.False(ApplicationUtils.UploadCrashLogs().Result);
            Assert.True(File.Exists(crash) && File.Exists(error));

            foreach (var block in blocks)
                Directory.Delete(block);
            // Once the directories are removed, the same queues upload and empty, and the files
            // now exist at the former blocking paths.
            Assert.True(ApplicationUtils.UploadDeviceSystemErrors().Result);
            Assert.True(ApplicationUtils.UploadCrashLogs().Result);
            Assert.False(File.Exists(crash) || File.Exists(error));
            Assert.True(File.Exists(blocks[0]) && File.Exists(blocks[1]));
        }

        [Fact]
        public void ThePackageManagerListsTheLocalPackagesAndDownloadsTheNewerOneTapped()
        {
            WithNewerPackage(AutoUpdatePackageStatus.OnDemand, () =>
            {
                TestHost.OpenMenu(ApplicaStrings.PacketsManager);
                var screen = TestHost.WaitForScreen<PacketsManagerViewModel>();
                // Packets may still be null while loading, hence the null-conditional call and the
                // == true.
                TestHost.WaitFor(() => screen.Packets?.Any(p => p.Name == "SIMDEMO 1.0" && p.Update == ApplicaStrings.UpdateAvailable) == true);

                // Tapping the entry that offers an update starts its download. The wait below
                // expects version 2 locally and no entry still offering an update.
                TestHost.Pick<PacketsManagerViewModel.PacketAdapter>(p => p.UpdateAvailable);

                TestHost.WaitFor(() => File.ReadAllText(LocalPackage).Contains("\"Version\":2") && !screen.Packets.Any(p => p.UpdateAvailable));
            });
        }

        [Fact]
        public void ANewerPackageIsNotifiedOnceAndNotDownloadedUnderAConnectedDevice()
        {
            WithNewerPackage(AutoUpdatePackageStatus.Always, () =>
            {
                // The first check finds the newer package and reports true; the second reports
                // false because it was already notified. Even under Always, the local package
                // stays at version 1 while a device is connected.
                Assert.True(ApplicationUtils.CheckForCloudUpdates(skipCheck: false).Result);
                Assert.False(ApplicationUtils.CheckForCloudUpdates(skipCheck: false).Result);
                Assert.Contains("\"Version\":1", File.ReadAllText(LocalPackage));
            });
        }
    }
}
