/*
 * UI tests of the side menu, the settings screen, disconnecting, and the landing screen's news and
 * minimum-version checks, driven through TestHost against a local cloud data folder. The tests
 * share state through the registry service and the feed files. ShowLanding turns auto-connect off
 * so the landing does not connect, and RunLanding waits for the landing to leave, restores that
 * setting and goes home. WriteFeed replaces the news feed on the cloud, and Restore copies the
 * feed files shipped with the tests back and clears any force-update screen. Tests that change the
 * feed or the registry undo it in finally blocks, because later tests share the same host and
 * files.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Newtonsoft.Json;
using ObvaVex.Commissioning;
using ObvaVex.Commissioning.Mobile;
using ObvaVex.Commissioning.Mobile.Droid.Services;
using ObvaVex.Commissioning.Mobile.Resources;
using ObvaVex.Commissioning.Mobile.UI;
using ObvaVex.Commissioning.Mobile.Services;
using ObvaVex.Commissioning.Mobile.UI.ViewModels;
using ObvaVex.Commissioning.ViewModels;
using ObvaVex.Components.Services;
using Xamarin.Forms;
using Xunit;

namespace ObvaVex.Tests
{
    public class MenuTests
    {
        /// <summary>
        /// Resolved from the container each time it is used.
        /// </summary>
        private static IRegistryService Registry => IoC.Instance.Resolve<IRegistryService>();

        private static MasterPageViewModel Menu => ((App)Application.Current).MasterPageViewModel;

        /// <summary>
        /// The folder the cloud serves feeds from, inside the test host's cloud data.
        /// </summary>
        private static string Feeds => Path.Combine(TestHost.CloudData, "armilla", "content", "public", "extra", "feed");

        /// <summary>
        /// The current time in Unix seconds, the unit these tests use for PubDate and the news
        /// dates in the registry.
        /// </summary>
        private static ulong Now => (ulong)DateTimeOffset.UtcNow.ToUnixTimeSeconds();

        /// <summary>
        /// Shows the landing screen as the app does at its start, with auto-connect off (the former setting given), and
        /// waits until it shows.
        /// </summary>
        private static LandingViewModel ShowLanding(out bool autoConnect)
        {
            TestHost.Start();
            // The current setting is read, defaulting to EnableAutoConnect when absent, so the
            // caller can put it back.
            Registry.TryGetValue("AutoConnectStatus", out autoConnect, ApplicationConstants.EnableAutoConnect);
            Registry.TrySetValue("AutoConnectStatus", false);
            var landing = IoC.Instance.Resolve<LandingViewModel>();
            landing.ShowInChildPage = false;
            landing.Appear();
            // The method returns only after the landing has actually been shown.
            TestHost.WaitFor(() => TestHost.ScreensSeen.Contains(landing));
            return landing;
        }

        /// <summary>
        /// Runs the landing start-up until it opens home.
        /// </summary>
        private static void RunLanding()
        {
            var landing = ShowLanding(out bool autoConnect);
            // The landing's start-up is over once a screen with another binding context replaces
            // it.
            TestHost.WaitFor(() => TestHost.Screen.BindingContext != landing);
            // The auto-connect setting is restored only after the landing has left.
            Registry.TrySetValue("AutoConnectStatus", autoConnect);
            TestHost.Home();
        }

        /// <summary>
        /// Puts a news feed of the app on the cloud: news of a category, a date and a title each.
        /// </summary>
        private static void WriteFeed(params (string Category, ulong PubDate, string Title)[] news)
        {
            // Each item gets a new Guid.
            var items = news.Select(n => new NewsItem { Category = n.Category, PubDate = n.PubDate, Title = n.Title, Guid = Guid.NewGuid().ToString() });
            // LastUpdate is the newest PubDate. Max throws on an empty sequence, so at least one
            // news item must be passed.
            File.WriteAllText(Path.Combine(Feeds, "Controlla-news.json"), JsonConvert.SerializeObject(new Feed { LastUpdate = news.Max(n => n.PubDate), Items = items.ToList() }));
        }

        /// <summary>
        /// Puts the cloud's feeds back as they were, and the home screen.
        /// </summary>
        private static void Restore()
        {
            // The copies in the test output's data folder overwrite the cloud's files, which
            // undoes WriteFeed and restores files that were deleted.
            foreach (var file in Directory.GetFiles(Path.Combine(AppContext.BaseDirectory, "data", "armilla", "content", "public", "extra", "feed")))
                File.Copy(file, Path.Combine(Feeds, Path.GetFileName(file)), true);
            // The force-update screen, if one is shown, is taken before going home so it can be
            // told to disappear afterwards.
            var update = TestHost.Shown.BindingContext as ForceAppUpdateViewModel;
            MasterPageViewModel.HomeViewModelFactory().Appear();
            TestHost.Home();
            update?.Disappear();
            // The method waits until no force-update screen is shown, so the next test does not
            // start beneath one.
            TestHost.WaitFor(() => !(TestHost.Shown.BindingContext is ForceAppUpdateViewModel));
        }

        private static int Notified(string text)
        {
            // Notifications containing the text are counted while a lock is held on the list being
            // enumerated.
            lock (NotificationService.Notified)
                return NotificationService.Notified.Count(n => n.Contains(text));
        }

        [Fact]
        public void TheSideMenuEntriesOfADeviceOpenTheirScreens()
        {
            // A connection is made so the menu shows the entries of a device.
            TestHost.ConnectWifi();
            var screens = new Dictionary<string, Type>
            {
                [ApplicaStrings.ConfigurationWizard] = typeof(DynamicUIViewModel),
                [ApplicaStrings.LogFeatureUnitData] = typeof(LogManagementViewModel),
                [ApplicaStrings.Manuals] = typeof(ManualsListViewModel),
                [ApplicaStrings.PacketsManager] = typeof(PacketsManagerViewModel),
                [ApplicaStrings.News] = typeof(NewsViewModel),
                [ApplicaStrings.Settings] = typeof(SettingsViewModel),
                [ApplicaStrings.Info] = typeof(InfoViewModel),
            };
            var items = Menu.MasterPageItems.ToList();
            // Disconnect comes first, followed by the screens in the order they are listed above.
            Assert.Equal(new[] { ApplicaStrings.Disconnect }.Concat(screens.Keys), items.Select(i => i.Title));

            // Disconnect is skipped, because it ends the connection instead of opening a screen.
            foreach (var item in items.Skip(1))
            {
                var before = TestHost.Screen;
                TestHost.OpenMenu(item.Title);
                // The loop waits for a new screen whose view model has the type expected for the
                // entry.
                TestHost.WaitFor(() => TestHost.Screen != before && TestHost.Screen.BindingContext.GetType() == screens[item.Title]);
            }
            MasterPageViewModel.HomeViewModelFactory().Appear();
            TestHost.Home();
        }

        [Fact]
        public void TheSettingsTurnTheAutomaticConnectionAndChooseThePackageUpdate()
        {
            TestHost.Start();
            TestHost.OpenMenu(ApplicaStrings.Settings);
            var settings = TestHost.WaitForScreen<SettingsViewModel>();
            // The current values are kept so the finally block can restore them.
            bool autoConnect = settings.AutoConnect;
            var update = settings.AutoPacketUpdate;
            try
            {
                // The switch's label shows its current state, so clicking it flips auto-connect.
                TestHost.Click($"{ApplicaStrings.AutoConnect}: {autoConnect}");
                TestHost.Pick(AutoUpdatePackageStatus.Always);

                Registry.TryGetValue("AutoConnectStatus", out bool status, autoConnect);
                Assert.Equal(!autoConnect, status);
                // With Always chosen, automatic package update reports as enabled under the
                // default connectivity profiles.
                Assert.True(WorkspaceDesignerViewModel.IsEnabledAutoPacketUpdate(Registry, new DefaultConnectivityProfilesService()));
            }
            finally
            {
                settings.AutoConnect = autoConnect;
                settings.AutoPacketUpdate = update;
            }
            MasterPageViewModel.HomeViewModelFactory().Appear();
            TestHost.Home();
        }

        [Fact]
        public void DisconnectingFromTheMenuAsksThenLeavesTheEntriesOfNoDevice()
        {
            TestHost.ConnectWifi();
            TestHost.OpenMenu(ApplicaStrings.Disconnect);
            // Its question, over the dialogs the connection screen may leave.
            TestHost.Answer<MessageDialogViewModel>(question => question.Title == ApplicaStrings.Disconnect, "OK");
            TestHost.WaitForScreen<ConnectionViewModel>();

            // Once no device is connected, the menu holds Connect and the entries that need no
            // device.
            Assert.Equal(new[] { ApplicaStrings.Connect, ApplicaStrings.PacketsManager, ApplicaStrings.News, ApplicaStrings.Settings, ApplicaStrings.Info }, Menu.MasterPageItems.Select(i => i.Title));
            // Selecting null or an empty item must not throw.
            Menu.SelectedPageItem(null);
            Menu.SelectedPageItem(new Commissioning.Mobile.UI.ViewModels.DataModel.MasterPageItem());
        }

        [Fact]
        public void TheLandingNotifiesFreshNewsAndBadgesTheMenuUntilTheNewsScreenIsRead()
        {
            TestHost.Start();
            ulong now = Now;
            // The last notification is set 60 seconds back, so a news item dated now counts as
            // fresh.
            Registry.TrySetValue("NewsFeedLastNotificationDate", now - 60);
            WriteFeed(("Apps", now, "Fresh news"));
            try
            {
                RunLanding();
                // The fresh news is notified exactly once.
                TestHost.WaitFor(() => Notified("Fresh news") == 1);
                var news = Menu.MasterPageItems.First(i => i.Title == ApplicaStrings.News);
                Assert.True(news.HasBadge);

                TestHost.OpenMenu(news.Title);
                var screen = TestHost.WaitForScreen<NewsViewModel>();
                TestHost.WaitFor(() => screen.Items != null);
                // Besides the written news, the screen lists "Cloud maintenance", which is not
                // part of the written feed.
                Assert.Equal(new[] { "Fresh news", "Cloud maintenance" }, screen.Items.Select(i => i.Title));
                // Opening the screen stores the newest read date, which here is now.
                Registry.TryGetValue("NewsFeedLastReadDate", out ulong read, 0);
                Assert.Equal(now, read);
                Registry.TryGetValue("NewsFeedBroadcastLastReadDate", out read, 0);
                // The broadcast read date is expected to equal this fixed value, not now.
                Assert.Equal(1767571200UL, read);
                Assert.False(Menu.MasterPageItems.First(i => i.Title == ApplicaStrings.News).HasBadge);
            }
            finally
            {
                Restore();
            }
        }

        [Fact]
        public void TheNewsCheckNotifiesEachRecentNewsOnceAndOnlyOfTheCategoriesKept()
        {
            TestHost.Start();
            ulong now = Now;
            // This is the product key of the Maintenance notification setting. Turning it off must
            // silence news of that category.
            string maintenance = RegistryKeys.GetProductKey("NewsFeed", "NotificationKeyMaintenance");
            Registry.TrySetValue("NewsFeedLastNotificationDate", now - 60);
            Registry.TrySetValue(maintenance, false);
            try
            {
                // "Kept news" is of a category still notified and dated now. "Unwanted news" is of
                // the turned-off Maintenance category. "Old news" is dated eight days back (8 *
                // 86400 seconds).
                WriteFeed(("Apps", now, "Kept news"), ("Maintenance", now, "Unwanted news"), ("Marketing", now - 8 * 86400, "Old news"));
                RunLanding();
                TestHost.WaitFor(() => Notified("Kept news") == 1);
                // The second feed repeats the kept news and adds a news item one second later.
                WriteFeed(("Apps", now, "Kept news"), ("Marketing", now + 1, "Later news"));
                RunLanding();
                TestHost.WaitFor(() => Notified("Later news") == 1);
            }
            finally
            {
                // The Maintenance setting is turned back on before Restore.
                Registry.TrySetValue(maintenance, true);
                Restore();
            }
            // After two landing runs the kept news was still notified only once, and the filtered
            // news never.
            Assert.Equal(1, Notified("Kept news"));
            Assert.Equal(0, Notified("Unwanted news") + Notified("Old news"));
        }

        [Fact]
        public void TheLandingOpensTheForceUpdateScreenWhenTheCloudAsksForANewerApp()
        {
            TestHost.Start();
            // A minimum app version higher than the running app is published.
            File.WriteAllText(Path.Combine(Feeds, "Controlla-Android.txt"), "2.0.0.0");
            try
            {
                var landing = ShowLanding(out bool autoConnect);
                TestHost.WaitFor(() => TestHost.Shown.BindingContext is ForceAppUpdateViewModel);
                Registry.TrySetValue("AutoConnectStatus", autoConnect);
                // The force-update screen is shown over the landing, which stays the current
                // screen.
                Assert.Same(landing, TestHost.Screen.BindingContext);
            }
            finally
            {
                // The landing stores the minimum version from the feed in the registry, so it is
                // reset here.
                Registry.TrySetValue("MinAppVersion", "1.0.0.0");
                Restore();
            }
        }

        [Fact]
        public void TheLandingGoesHomeWhenTheAppIsNewEnoughAndKeepsTheLastMinimumWhenTheFeedIsMissing()
        {
            TestHost.Start();
            // A low stored minimum, so that the landing goes home.
            Registry.TrySetValue("MinAppVersion", "0.0.0.0");
            try
            {
                RunLanding();
                Assert.False(TestHost.Shown.BindingContext is ForceAppUpdateViewModel);
                Registry.TryGetValue("MinAppVersion", out string minimum, null);
                Assert.Equal("1.0.0.0", minimum);

                File.Delete(Path.Combine(Feeds, "Controlla-Android.txt"));
                Registry.TrySetValue("MinAppVersion", "0.9.0.0");
                RunLanding();
                Registry.TryGetValue("MinAppVersion", out minimum, null);
                Assert.Equal("0.9.0.0", minimum);
            }
            finally
            {
                Registry.TrySetValue("MinAppVersion", "1.0.0.0");
                Restore();
            }
        }
    }
}
