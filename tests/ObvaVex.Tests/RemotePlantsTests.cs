/*
 * UI tests of the remote plants screen: sign-in, plant and device picking, connection, logout, and
 * failing listings, against the test host's cloud data. Dialog waits for a shown dialog of a type
 * that was not handled before and records it in answered, so a dialog still on screen from an
 * earlier step is not taken for the next one. Pick watches the loading service's operations to
 * find the one its tap starts and waits for it to complete. The second test changes cloud files,
 * the saved device name and the token, and puts them back in finally.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using ObvaVex.Commissioning;
using ObvaVex.Commissioning.Mobile.Resources;
using ObvaVex.Commissioning.Mobile.Services;
using ObvaVex.Commissioning.Mobile.UI.Models;
using ObvaVex.Commissioning.Mobile.UI.ViewModels;
using ObvaVex.Commissioning.ViewModels;
using ObvaVex.Components.Services;
using Xunit;

namespace ObvaVex.Tests
{
    public class RemotePlantsTests
    {
        /// <summary>
        /// These are the dialogs this test has already handled. xUnit creates a new instance for
        /// each test, so each test starts with an empty list.
        /// </summary>
        private readonly List<object> answered = new List<object>();

        [Fact]
        public void TheRemotePlantsAskTheSignInThenConnectToThePickedDeviceWithItsValuesUntilTheLogout()
        {
            TestHost.Start();
            var registry = IoC.Instance.Resolve<IRegistryService>();
            var workspace = (MobileWorkspace)IoC.Instance.Resolve<WorkspaceDesignerViewModel>();
            // A message left open by an earlier screen is not this screen's; its sign-in is, as the screens share it.
            var left = TestHost.Shown.BindingContext;
            // Anything other than a sign-in dialog is marked as handled, so Dialog skips it.
            if (!(left is RequestMultipleInputIoTViewModel))
                answered.Add(left);
            var connection = MasterPageViewModel.ConnectPageViewModelFactory();
            connection.Appear();

            Dialog<RequestMultipleInputIoTViewModel>();
            // The fields are the tenant, the user and the password. An empty password is refused
            // with a message, after which the sign-in is asked for again.
            TestHost.Fill("demo", "user", "");
            TestHost.Click(RendarelStrings.Ok);
            Assert.Equal("a user's password is needed", Dialog<MessageDialogViewModel>().Message);
            TestHost.Click(RendarelStrings.Ok);
            Dialog<RequestMultipleInputIoTViewModel>();
            TestHost.Fill("demo", "user", "secret");
            TestHost.Click(RendarelStrings.Ok);
            var remote = connection.RemotePlants;
            TestHost.WaitFor(() => remote.IsListLoaded);
            // After a successful sign-in, the plant list loads and a non-empty token is stored.
            Assert.True(registry.TryGetValue("Token", out string token) && token.Length > 0);
            registry.TryGetValue(RegistryKeys.GetProductKey("Tenant", "tenant"), out string tenant);
            registry.TryGetValue(RegistryKeys.GetProductKey("Tenant", "password"), out string password);
            // The tenant and the password are kept in the registry under product keys.
            Assert.Equal(("demo", "secret"), (tenant, password));

            // The first option picks the plant and the second the device; each pick waits for the
            // loading it starts.
            Pick(remote.Options[0], "Plant-1");
            Pick(remote.Options[1], "Device-1");
            TestHost.Click(remote.ButtonText);
            // The connection ends by keeping the device to reconnect to.
            TestHost.WaitFor(() => registry.TryGetValue(RegistryKeys.GetProductKey("Tenant", "device"), out string device) && device == "Device-1");
            Assert.Equal("Device-1", workspace.ArmillaDeviceName);
            // The workspace holds the device's parameter values from the cloud.
            Assert.Equal(new[] { "21.5", "1", "0" }, workspace.Workspace.Parameters.Select(p => p.Value));
            TestHost.Home();

            bool closed = false;
            // The handler is subscribed before logging out, so the disconnection is not missed.
            workspace.Disconnected += (sender, e) => closed = true;
            IoC.Instance.Resolve<LogoutViewModel>().Appear();
            // The logout asks for confirmation first.
            Dialog<MessageDialogViewModel>();
            TestHost.Click(RendarelStrings.Ok);
            TestHost.WaitFor(() => closed);
            // Logging out leaves the token empty rather than removing it.
            Assert.True(registry.TryGetValue("Token", out token) && token == string.Empty);

            // Signed out, the screen asks again; a sign-in with no tenant gets no tenant's plants, and it asks again.
            Dialog<RequestMultipleInputIoTViewModel>();
            TestHost.Fill("", "user", "secret");
            TestHost.Click(RendarelStrings.Ok);
            Assert.Equal(ApplicaStrings.PlantListingFailed, Dialog<MessageDialogViewModel>().Message);
            TestHost.Click(RendarelStrings.Ok);
            connection.Appear();
            Dialog<RequestMultipleInputIoTViewModel>();
        }

        [Fact]
        public void AFailedDeviceListIsToldAndASavedDeviceNoLongerListedIsLeftUnpicked()
        {
            TestHost.Start();
            var demo = Path.Combine(TestHost.CloudData, "tera", "demo");
            var list = Path.Combine(demo, "plants", "Plant-1", "devices.json");
            // The cloud files and the saved device name are kept so the finally block can restore
            // them.
            string plants = File.ReadAllText(Path.Combine(demo, "plants.json")), devices = File.ReadAllText(list), saved = RemotePlantsViewModel.RemoteDeviceName;
            var registry = IoC.Instance.Resolve<IRegistryService>();
            registry.TryGetValue("Token", out string token);
            try
            {
                // Reconnecting to the saved plant, whose device list the cloud fails to give.
                File.Delete(list);
                registry.TrySetValue(RegistryKeys.GetProductKey("Tenant", "plant"), "Plant-1");
                var reconnect = MasterPageViewModel.ConnectPageViewModelFactory().RemotePlants.Init(false, new LoadingOperation("", ""), true);
                // The wait signs in whenever asked, until the device-listing failure is shown.
                SignedInUntil(() => TestHost.Dialogs().OfType<MessageDialogViewModel>().Any(m => m.Message == ApplicaStrings.DeviceListingFailed));
                TestHost.Answer<MessageDialogViewModel>(m => m.Message == ApplicaStrings.DeviceListingFailed, RendarelStrings.Ok);
                // The reconnection finishes once the message is answered, within 20 seconds.
                Assert.True(reconnect.Wait(20000));

                // One plant of two devices, neither the one connected last.
                File.WriteAllText(Path.Combine(demo, "plants.json"), "{ \"resources\": [ { \"id\": \"Plant-1\" } ] }");
                File.WriteAllText(list, "{ \"resources\": [ { \"id\": \"Device-1\" }, { \"id\": \"Device-3\" } ] }");
                // The saved device name is not in the new device list.
                RemotePlantsViewModel.RemoteDeviceName = "Device-9";
                var remote = MasterPageViewModel.ConnectPageViewModelFactory().RemotePlants;
                _ = remote.Init(false, null, false);
                SignedInUntil(() => remote.IsListLoaded);
                // The device option stays blank, " ", because the saved device is not listed.
                Assert.Equal(new[] { "Plant-1", " " }, remote.Options.Select(o => o.Value));
            }
            finally
            {
                File.WriteAllText(Path.Combine(demo, "plants.json"), plants);
                File.WriteAllText(list, devices);
                RemotePlantsViewModel.RemoteDeviceName = saved;
                // The token is restored, or set to empty if none was stored.
                registry.TrySetValue("Token", token ?? string.Empty);
            }
        }

        /// <summary>
        /// Waits until a condition holds, signing in to the remote plants, as the user does, whenever they ask.
        /// </summary>
        private static void SignedInUntil(Func<bool> condition)
        {
            // The sign-in is answered inside the wait, since it may be asked for any number of
            // times before the condition holds.
            TestHost.WaitFor(() =>
            {
                var shown = TestHost.Shown;
                if (shown?.BindingContext is RequestMultipleInputIoTViewModel)
                {
                    TestHost.Fill("demo", "user", "secret");
                    TestHost.Click(RendarelStrings.Ok);
                    // The wait lasts until the sign-in closes, so the same dialog is not filled
                    // twice.
                    TestHost.WaitFor(() => TestHost.Shown != shown);
                }
                return condition();
            });
        }

        /// <summary>
        /// Taps an option, picks an item in the list it opens, and waits for the loading that follows.
        /// </summary>
        private void Pick(OptionAdapter option, string item)
        {
            var operations = ((MobileLoadingService)IoC.Instance.Resolve<ILoadingService>()).Operations;
            LoadingOperation loading = null;
            List<LoadingOperation> before;
            lock (operations)
                before = operations.ToList();
            TestHost.Click(option.Name);
            // The single operation that appears after the tap is the loading that the tap started.
            TestHost.WaitFor(() => { lock (operations) return (loading = operations.Except(before).SingleOrDefault()) != null; });
            Dialog<SelectInputDialogViewModel>();
            TestHost.Pick(item);
            TestHost.Click(RendarelStrings.Ok);
            // The method returns only once that loading has completed.
            TestHost.WaitFor(() => loading.IsCompleted);
        }

        /// <summary>
        /// Waits for a dialog of a kind that has not been answered yet.
        /// </summary>
        private T Dialog<T>() where T : class
        {
            T dialog = null;
            // Only a dialog not already in answered is taken, and it is then added there.
            TestHost.WaitFor(() => (dialog = TestHost.Shown?.BindingContext as T) != null && !answered.Contains(dialog));
            answered.Add(dialog);
            return dialog;
        }
    }
}
