/*
 * Checks the first start of the app: it opens on the setup screen, moves on to the landing and
 * connection screens, records that the EULA was accepted, and logs a startup analytics event that
 * reports auto-connect.
 */
using System.Linq;
using Firebase.Analytics;
using ObvaVex.Commissioning.Mobile.UI.ViewModels;
using ObvaVex.Components.Services;
using Xunit;

namespace ObvaVex.Tests
{
    public class StartTests
    {
        [Fact]
        public void TheAppOpensOnTheSetupThenTheLandingStartsUpAndOpensHome()
        {
            TestHost.Start();
            Assert.IsType<SetupViewModel>(TestHost.FirstScreen);

            var seen = TestHost.ScreensSeen.ToList();
            // ScreensSeen lists the screens in the order they appeared after setup.
            Assert.IsType<LandingViewModel>(seen[0]);
            Assert.IsType<ConnectionViewModel>(seen[1]);
            // TryGetValue returns true only if the key exists; accepted falls back to 0 otherwise,
            // and 1 is expected here.
            Assert.True(IoC.Instance.Resolve<IRegistryService>().TryGetValue(SetupViewModel.EulaVersionKey, out int accepted, 0));
            Assert.Equal(1, accepted);
            var startup = FirebaseAnalytics.Events.ToList().First(e => e.name == "Action_Startup");
            Assert.Equal("True", startup.parameters["pribero_Startup_autoconnect"]);
            Assert.False(SetupViewModel.IsNeeded);
        }
    }
}
