using System;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Firebase.Analytics;
using ObvaVex.Commissioning;
using ObvaVex.Commissioning.Mobile.Resources;
using ObvaVex.Commissioning.Mobile.Services;
using ObvaVex.Commissioning.Mobile.UI.ViewModels;
using ObvaVex.Commissioning.ViewModels;
using ObvaVex.Communication;
using ObvaVex.Components.Services;
using ObvaVex.Data.DataModels;
using ObvaVex.Targeting;
using Xunit;

namespace ObvaVex.Tests
{
    public class FirmwareTests
    {
        private const uint PackFirmware = 0x01010000;

        private static MobileWorkspace Workspace => (MobileWorkspace)IoC.Instance.Resolve<WorkspaceDesignerViewModel>();

        /// <summary>
        /// Connects to the default simulator, reset, by cable from the connection screen, with its offer not declined
        /// before, and waits for its home.
        /// </summary>
        private static void ConnectByCable()
        {
            TestHost.Start();
            SimulatedController.ResetAll();
            MasterPageViewModel.ConnectPageViewModelFactory().Appear();
            TestHost.WaitForScreen<ConnectionViewModel>();
            TestHost.Click(ApplicaStrings.Cable);
            TestHost.WaitFor(() => TestHost.Screen.BindingContext is DynamicUIViewModel);
            IoC.Instance.Resolve<IRegistryService>().TrySetValue(RegistryKeys.GetProductKey("RemindMeLaterUpdateFW", Workspace.DeviceInfo.SerialNumber, Workspace.ApplicationInfo?.Version), true);
        }

        /// <summary>
        /// Opens the parameter list as the side menu does; it makes the firmware offer.
        /// </summary>
        private static void OpenParameterList()
        {
            var list = IoC.Instance.Resolve<VariableListViewModel>();
            list.ShowInChildPage = false;
            list.Appear();
        }

        /// <summary>
        /// Runs the manual update as its page would, away from the main thread.
        /// </summary>
        private static Task ManualUpdate() => Task.Run(IoC.Instance.Resolve<UploadFirmwareViewModel>().FullDownload);

        /// <summary>
        /// Answers a message of a title or text, as the user does.
        /// </summary>
        private static void Answer(string message, string button)
        {
            TestHost.Answer<MessageDialogViewModel>(shown => shown.Title == message || shown.Message == message, button);
        }

        /// <summary>
        /// Waits for the parameter list, then a while for an offer that should not come.
        /// </summary>
        private static void NoOffer()
        {
            TestHost.WaitForScreen<VariableListViewModel>();
            Thread.Sleep(1000);
            Assert.IsNotType<ShowFirmwareUpdateViewModel>(TestHost.Shown.BindingContext);
        }

        /// <summary>
        /// Answers the firmware offer, as the user does.
        /// </summary>
        private static void Offer(string button) => TestHost.Answer<ShowFirmwareUpdateViewModel>(offer => true, button);

        /// <summary>
        /// Answers the manual update's choice of a pack, as the user does: a value chosen and OK, else Cancel.
        /// </summary>
        private static void Choose(string value) => TestHost.Choose(value == null ? "Cancel" : "OK", value);

        /// <summary>
        /// Puts a file in the phone's downloads, where the file picker browses.
        /// </summary>
        private static void Download(string name, byte[] content)
        {
            var folder = Directory.CreateDirectory(Path.Combine(IoC.Instance.Resolve<IPlatformService>().ApplicationDataDirectory, "Download"));
            File.WriteAllBytes(Path.Combine(folder.FullName, name), content);
        }

        [Fact]
        public void TheOfferAfterConnectingByCableFlashesThePackWhenAccepted()
        {
            ConnectByCable();
            Assert.Equal(0x01000000u, SimulatedController.Default.Versions.Firmware);

            OpenParameterList();
            Offer("UPDATE");
            Answer(ApplicaStrings.UpdateSuccessfull, "OK");

            Assert.Equal(PackFirmware, SimulatedController.Default.Versions.Firmware);
        }

        /// <summary>
        /// Makes a pack of a firmware version, or of an application version.
        /// </summary>
        private static byte[] Pack(uint firmware, string application = null)
        {
            using var buffer = new MemoryStream();
            using (var zip = new ZipArchive(buffer, ZipArchiveMode.Create))
            {
                void Add(string name, string text)
                {
                    using var writer = new StreamWriter(zip.CreateEntry(name).Open());
                    writer.Write(text);
                }
                Add(SmartPacket.InfoFileName, application == null ? $"firmware={firmware}" : "");
                Add(application == null ? "firmware.bin" : "application.bin", "SIM");
                if (application != null)
                    Add(CloudProjectInfo.FILE_NAME, $"<project><guid>{Guid.NewGuid()}</guid><version>{application}</version><name>SIM</name></project>");
            }
            return buffer.ToArray();
        }

        [Fact]
        public void WithoutTheUpdatesPackTheOfferFlashesTheNewestPackAndNoOlderApplication()
        {
            ConnectByCable();
            var folder = Workspace.Paths.FirmwareFolder;
            var named = Path.Combine(folder, "sim-1.1.0.pack");
            File.Move(named, named + ".bak");
            try
            {
                // Each order of the folder's listing: the newer pack is flashed, not the last one read.
                foreach (var newer in new[] { "a.pack", "b.pack" })
                {
                    foreach (var name in new[] { "a.pack", "b.pack" })
                    {
                        File.Delete(Path.Combine(folder, name));
                        File.WriteAllBytes(Path.Combine(folder, name), Pack(name == newer ? PackFirmware : 0x01000000u));
                    }
                    OpenParameterList();
                    Offer("UPDATE");
                    Answer(ApplicaStrings.UpdateSuccessfull, "OK");
                    Assert.Equal(PackFirmware, SimulatedController.Default.Versions.Firmware);
                    ConnectByCable();
                }

                // An application older than the device's 1.0 is offered by no pack.
                File.Delete(Path.Combine(folder, "b.pack"));
                File.WriteAllBytes(Path.Combine(folder, "a.pack"), Pack(0, "0.9.9"));
                OpenParameterList();
                NoOffer();
            }
            finally
            {
                File.Delete(Path.Combine(folder, "a.pack"));
                File.Delete(Path.Combine(folder, "b.pack"));
                File.Move(named + ".bak", named);
            }
        }

        [Fact]
        public void ADeclinedOfferIsMadeAgainOnlyWhenPutOff()
        {
            ConnectByCable();
            OpenParameterList();
            Offer("REMIND ME LATER");

            ConnectByCable();
            OpenParameterList();
            Offer("CANCEL");
            Assert.Equal(0x01000000u, SimulatedController.Default.Versions.Firmware);

            // Cancelled, the offer is not made again for this device and application.
            MasterPageViewModel.ConnectPageViewModelFactory().Appear();
            TestHost.WaitForScreen<ConnectionViewModel>();
            TestHost.Click(ApplicaStrings.Cable);
            TestHost.WaitFor(() => TestHost.Screen.BindingContext is DynamicUIViewModel);
            OpenParameterList();
            NoOffer();
        }

        [Fact]
        public void TheManualUpdateFlashesAPackOrABrowsedFileAndSendsItsEvent()
        {
            TestHost.ConnectWifi();
            var update = ManualUpdate();
            Choose("sim-1.1.0.pack");
            Answer(ApplicaStrings.UpdateInfo, "Yes");
            Answer(ApplicaStrings.UpdateSuccessfull, "OK");
            Assert.True(update.Wait(20000));

            Assert.Equal(PackFirmware, SimulatedController.Default.Versions.Firmware);
            var sent = FirebaseAnalytics.Events.Last(e => e.name == "Action_FirmwareUpdate").parameters;
            Assert.Equal("manual", sent["pribero_FwUpdate_trigger"]);
            Assert.Equal("packet", sent["pribero_FwUpdate_source"]);

            TestHost.ConnectWifi();
            Download("browsed.pack", File.ReadAllBytes(Path.Combine(Workspace.Paths.FirmwareFolder, "sim-1.1.0.pack")));
            update = ManualUpdate();
            Choose(ApplicaStrings.Browse);
            Answer(ApplicaStrings.UpdateInfo, "Yes");
            Answer(ApplicaStrings.UpdateSuccessfull, "OK");
            Assert.True(update.Wait(20000));

            Assert.Equal(PackFirmware, SimulatedController.Default.Versions.Firmware);
            Assert.Equal("local", FirebaseAnalytics.Events.Last(e => e.name == "Action_FirmwareUpdate").parameters["pribero_FwUpdate_source"]);
        }

        [Fact]
        public void TheManualUpdateStopsWhenCancelledRefusedOrGivenACorruptPack()
        {
            TestHost.ConnectWifi();

            var update = ManualUpdate();
            Choose(null);
            Assert.True(update.Wait(20000));

            update = ManualUpdate();
            Choose("sim-1.1.0.pack");
            Answer(ApplicaStrings.UpdateInfo, "No");
            Assert.True(update.Wait(20000));
            TestHost.WaitFor(() => !(TestHost.Shown.BindingContext is ShowMessageAsyncViewModel));

            Download("corrupt.pack", new byte[] { 1, 2, 3 });
            update = ManualUpdate();
            Choose(ApplicaStrings.Browse);
            Answer(ApplicaStrings.UpdateFileCorruptedOrNotValid, "OK");
            Assert.True(update.Wait(20000));

            // A pack that cannot be read stops this update, not the next ones.
            var unreadable = Path.Combine(Workspace.Paths.FirmwareFolder, "unreadable.pack");
            File.CreateSymbolicLink(unreadable, "missing.pack");
            try
            {
                update = ManualUpdate();
                Choose("unreadable.pack");
                Assert.True(update.Wait(20000));
            }
            finally
            {
                File.Delete(unreadable);
            }
            update = ManualUpdate();
            Choose(null);
            Assert.True(update.Wait(20000));

            Assert.Equal(0x01000000u, SimulatedController.Default.Versions.Firmware);
            Assert.True(Workspace.IsConnectionAlive);
        }
    }
}
