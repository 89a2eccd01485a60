/*
 * Checks the data log screen, LogManagementViewModel, on a device connected over Wi-Fi. The
 * package's presets decide which variables become chart series and which entries become listed
 * timestamp groups. The screen is opened from the side menu and as a full screen. The data log
 * file or the presets file is removed to see the fallbacks, and one test checks that leaving the
 * full screen returns home.
 */
using System.IO;
using System.Linq;
using System.Text;
using ObvaVex.Commissioning.Mobile;
using ObvaVex.Commissioning.Mobile.Resources;
using ObvaVex.Commissioning.Mobile.Services;
using ObvaVex.Commissioning.Mobile.UI.ViewModels;
using ObvaVex.Commissioning.Mobile.UI.ViewModels.DataModel;
using ObvaVex.Commissioning.Mobile.Utils;
using ObvaVex.Communication;
using Xunit;

namespace ObvaVex.Tests
{
    public class DataLogsTests
    {
        /// <summary>
        /// Reads each point's INT value in source order, so a series can be compared as a plain
        /// array such as {20, 24, 27}.
        /// </summary>
        private static int[] Values(SerieViewModel serie) => serie.Source.Select(p => p.Value.Value.INT).ToArray();

        [Fact]
        public void TheDeviceLogsShowByThePackagePresetsFromTheMenuAndFullScreen()
        {
            TestHost.ConnectWifi();

            TestHost.OpenMenu(ApplicaStrings.LogFeatureUnitData);
            var screen = TestHost.WaitForScreen<LogManagementViewModel>();
            // The preset and series are read only after IsFirstLoad has turned false.
            TestHost.WaitFor(() => !screen.IsFirstLoad);
            Assert.Equal("Temperature", screen.SelectedPreset.FilterName);
            var serie = Assert.Single(screen.Series);
            // Compares name, label, colour and axis range as one tuple, so a mismatch in any field
            // fails this single assert.
            Assert.Equal(("T1", "Room temperature", "#FF5722", 0d, 40d), (serie.Name, serie.Label, serie.Color, serie.Min, serie.Max));
            Assert.Equal(new[] { 20, 24, 27 }, Values(serie));
            // Under the Temperature preset the log shows only as a chart, with no listed entries.
            Assert.Empty(screen.TimestampGroups);

            // An event of the alarm numbered as the listed variable is not that variable's data.
            SimulatedController.Default.Files[MobilePaths.EventLogFile] = Encoding.UTF8.GetBytes("0007626900000100");
            // The event log is replaced in the simulator before this start. The listed values
            // below then hold only the three samples and nothing from that event.
            var fullscreen = ApplicationUtils.StartFullscreen("temperature;history");
            Assert.Same(fullscreen, TestHost.WaitForScreen<LogManagementViewModel>());
            Assert.Equal(new[] { "Temperature", "Temperature history" }, fullscreen.Presets.Select(p => p.FilterName));
            // Picking the history preset turns the display into a list: no series, and each
            // timestamp group holds exactly one entry, labelled with the variable's description.
            TestHost.Pick<IniDataFilter>(preset => preset.FilterName == "Temperature history");
            Assert.Empty(fullscreen.Series);
            Assert.Equal(new[] { "20", "24", "27" }, fullscreen.TimestampGroups.Select(g => Assert.Single(g).Value));
            Assert.All(fullscreen.TimestampGroups, g => Assert.Equal("Room temperature", g.ElementDescription));
        }

        [Fact]
        public void TheMenuHasNoDataLogsForADeviceThatHoldsNone()
        {
            TestHost.ConnectWifi();
            SimulatedController.Default.Files.Remove(MobilePaths.DataLogBase);
            // Reconnects with reset: false, so that the removal made just above is kept and the
            // menu is rebuilt for a device without a data log.
            TestHost.ConnectWifi(reset: false);

            Assert.DoesNotContain(IoC.Instance.Resolve<MasterPageViewModel>().MasterPageItems, i => i.Title == ApplicaStrings.LogFeatureUnitData);
        }

        [Fact]
        public void WithoutPresetsEveryDataLogVariableIsASerieAndEveryEntryIsListed()
        {
            var workspace = TestHost.ConnectWifi();
            string presets = Path.Combine(workspace.Paths.RootFolder, "data.ini");
            // The presets file is renamed rather than deleted and is moved back in finally, so
            // data.ini is restored even when an assert fails.
            File.Move(presets, presets + ".off");
            try
            {
                var screen = ApplicationUtils.StartFullscreen();

                Assert.Empty(screen.Presets);
                var serie = Assert.Single(screen.Series);
                Assert.Equal("0", serie.Name);
                Assert.Equal(new[] { 20, 24, 27 }, Values(serie));
                // The unfiltered list mixes log types: at least one alarm entry named 3, and
                // exactly three data entries, one for each sample in the series.
                Assert.Contains(screen.TimestampGroups, g => g.Any(l => l.LogType == LogItem.AlarmLog && l.LogName == "3"));
                Assert.Equal(3, screen.TimestampGroups.Sum(g => g.Count(l => l.LogType == LogItem.DataLog)));
            }
            finally
            {
                File.Move(presets + ".off", presets);
            }
        }

        [Fact]
        public void LeavingTheFullScreenShowsHome()
        {
            TestHost.ConnectWifi();

            ApplicationUtils.StartFullscreen();
            // Back leaves the full screen, and the device home, a DynamicUIViewModel, must then
            // become the current screen.
            TestHost.Back();

            TestHost.WaitForScreen<DynamicUIViewModel>();
        }
    }
}
