/*
 * Unit tests for small helpers of the commissioning app: parameter value validation, settings read
 * from an ini file, version comparison, file-name cleaning, an event-to-task awaiter, a dialog
 * title, a static trace log and custom check controls. Most tests call a helper directly and
 * compare its result with an expected value. The settings and control tests first call
 * TestHost.Start so the app's paths and platform are in place. The settings test rewrites the real
 * ini file and puts its text back in a finally block, because other tests read the same file.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Threading.Tasks;
using ObvaVex.Commissioning.BusinessModels;
using ObvaVex.Commissioning.DataModels;
using ObvaVex.Commissioning.Mobile.Core.CustomControls;
using ObvaVex.Commissioning.Mobile.Resources;
using ObvaVex.Commissioning.Mobile.UI.ViewModels;
using ObvaVex.Commissioning.Mobile.Utils;
using ObvaVex.Components.Services;
using ObvaVex.Targeting;
using Xamarin.Forms;
using Xunit;

namespace ObvaVex.Tests
{
    public class LibraryTests
    {
        /// <summary>
        /// Each row gives a kind, a raw value and the expected error, which is either a literal
        /// message or the name of an ApplicaStrings resource; null means valid. With the limits of
        /// 0 and 100 set below, "101" fails the upper limit and "-1" the lower one. An empty value
        /// is refused for INT but accepted for String.
        /// </summary>
        [Theory]
        [InlineData(DataKind.INT, "50", null)]
        [InlineData(DataKind.INT, "101", "The value is higher than 100")]
        [InlineData(DataKind.INT, "-1", "The value is lower than 0")]
        [InlineData(DataKind.INT, "abc", nameof(ApplicaStrings.InsertedValueIsNotValid))]
        [InlineData(DataKind.INT, "", nameof(ApplicaStrings.EmptyValueIsInvalid))]
        [InlineData(DataKind.String, "", null)]
        public void IsValidValueForVariableChecksTheValueAgainstItsTypeAndLimits(DataKind kind, string value, string error)
        {
            var parameter = new ParameterData("P") { DataKind = kind, Min = new Variable { Value = "0" }, Max = new Variable { Value = "100" } };

            // The method must return true exactly when no error is expected for the row.
            Assert.Equal(error == null, ParametersHelpers.IsValidValueForVariable(parameter, value, false, out string validationError));
            // The expected text is first looked up as a resource name. A literal such as "The
            // value is higher than 100" is not a resource, so GetString gives null and the literal
            // itself is expected. A null error looks up "-", which also gives null, so a valid
            // value must leave validationError null.
            Assert.Equal(ApplicaStrings.ResourceManager.GetString(error ?? "-") ?? error, validationError);
        }

        [Fact]
        public void ApplicationSettingsReadTheIniAtEachCallAndDefaultWithoutIt()
        {
            TestHost.Start();
            // The ini text is kept so the finally block can write it back after the file has been
            // changed and deleted.
            string path = WorkspacePathsProvider.ApplicationSettingsPath, ini = File.ReadAllText(path);
            // The URLs point at the test host's cloud, which shows that the values come from the
            // ini file the host prepared.
            Assert.Equal(TestHost.Cloud.BaseAddress + "armilla", ApplicationSettings.ArmillaBaseURL);
            Assert.Equal(TestHost.Cloud.BaseAddress + "tera", ApplicationSettings.TeraBaseURL);
            Assert.True(ApplicationSettings.EnableFirmwareUpdate);
            try
            {
                // Changing the file and reading again straight away shows that each call reads the
                // file, with no cached value. The replacement only takes effect if the ini holds
                // an empty "BleKey=" entry.
                File.WriteAllText(path, ini.Replace("BleKey=", "BleKey=key"));
                Assert.Equal("key", ApplicationSettings.BleKey);
                File.Delete(path);
                // Without the file, the settings fall back to their defaults: a null URL and
                // firmware update turned off.
                Assert.Null(ApplicationSettings.ArmillaBaseURL);
                Assert.False(ApplicationSettings.EnableFirmwareUpdate);
            }
            finally
            {
                // The ini is restored even when an assertion fails.
                File.WriteAllText(path, ini);
            }
        }

        [Theory]
        [InlineData("1.02.3", "1.2.3", 0)]
        [InlineData("2.0", "1.9.9.9", 1)]
        [InlineData("1.2", "1.10", -1)]
        [InlineData("1.2.3", "1.2.4", -1)]
        [InlineData("1.2.3.5", "1.2.3.4", 1)]
        [InlineData("x", "1.0", -1)]
        [InlineData("1.0", null, 1)]
        [InlineData("x", "", 0)]
        public void CompareVersionOrdersByNumberWithUnparsableVersionsLowest(string version, string other, int expected)
        {
            Assert.Equal(expected, ApplicationUtils.CompareVersion(version, other));
        }

        /// <summary>
        /// The slash and the null character are removed, while the space and the dot are kept. A
        /// null name gives an empty string rather than throwing; this works because
        /// RemoveInvalidCharacters is an extension method and can be called on null.
        /// </summary>
        [Theory]
        [InlineData("Plant/Line\0 1.csv", "PlantLine 1.csv")]
        [InlineData(null, "")]
        public void RemoveInvalidCharactersLeavesAFileName(string name, string expected)
        {
            Assert.Equal(expected, name.RemoveInvalidCharacters());
        }

        [Fact]
        public async Task EventHandlerAwaiterRunsItsActionOnTheEventOnceAndReleasesItsWaiters()
        {
            EventHandler<int> handlers = null;
            var seen = new List<int>();
            // The awaiter takes a subscribe delegate, an unsubscribe delegate and an action. Here
            // they add to and remove from a local delegate, so the test can raise the event itself
            // and later check that the handler was removed.
            var awaiter = new EventHandlerAwaiter<int>(h => handlers += h, h => handlers -= h, args => { seen.Add(args); return Task.CompletedTask; });
            // The wait stays pending until the event is raised.
            var waiting = awaiter.WaitAsync();
            Assert.False(waiting.IsCompleted);

            handlers(this, 7);

            // The five-second timeout turns a hang into a test failure instead of a blocked run.
            await waiting.WaitAsync(TimeSpan.FromSeconds(5));
            // handlers is back to null, which shows the awaiter unsubscribed after running its
            // action.
            Assert.Null(handlers);
            Assert.Equal(new[] { 7 }, seen);
            // When the subscribe delegate throws, the wait must still complete rather than stay
            // pending.
            var failed = new EventHandlerAwaiter<int>(h => throw new InvalidOperationException(), h => { }, args => Task.CompletedTask);
            await failed.WaitAsync().WaitAsync(TimeSpan.FromSeconds(5));

            // Raised again while its action awaits, the action does not run again.
            var release = new TaskCompletionSource();
            // handlers is null again at this point, so this awaiter subscribes to a fresh chain.
            // Its action stays suspended on release.
            var slow = new EventHandlerAwaiter<int>(h => handlers += h, h => handlers -= h, async args => { seen.Add(args); await release.Task; });
            handlers(this, 8);
            // The null-conditional call is used because the handler may already have been removed
            // by the first raise.
            handlers?.Invoke(this, 9);
            release.SetResult();
            await slow.WaitAsync().WaitAsync(TimeSpan.FromSeconds(5));
            // Only 8 was added to seen, so the raise of 9 during the pending action ran nothing.
            Assert.Equal(new[] { 7, 8 }, seen);
        }

        [Fact]
        public void ASelectionWithABlankTitleShowsItsMessageAsTheTitle()
        {
            // The title " " is whitespace only, so the message "Pick a file" is expected as the
            // title.
            var dialog = new SelectInputDialogViewModel(new DialogInputSettings("Pick a file", " ", new List<string> { "a.pack" }), null);

            Assert.Equal("Pick a file", dialog.Title);
        }

        [Fact]
        public void LoggerTraceCollectsLinesUntilCleared()
        {
            // The trace is static and other tests may have written to it, so it is cleared first.
            LoggerTrace.Clear();
            LoggerTrace.Write("a", "b");
            LoggerTrace.Write("c");

            // Every written line ends with a newline, the last one included: "a" and "b" from one
            // call and "c" from another give three lines and a trailing newline.
            Assert.Equal(string.Join(Environment.NewLine, "a", "b", "c", string.Empty), LoggerTrace.ToString());
            LoggerTrace.Clear();
            Assert.Empty(LoggerTrace.ToString());
        }

        [Fact]
        public void CustomCheckControlsFollowTheirBoundCommandAndRadioButtonsTheirGroup()
        {
            TestHost.Start();
            var check = new CustomCheckboxButton();
            var radio = new CustomRadioButton { GroupName = "g" };
            var other = new CustomRadioButton { GroupName = "g", IsChecked = true };
            // The layout's binding context flows to its children, so setting it once below rebinds
            // all three controls.
            var layout = new StackLayout { Children = { check, radio, other } };
            check.SetBinding(CustomCheckboxButton.CommandProperty, "Tap");
            radio.SetBinding(CustomRadioButton.CommandProperty, "Tap");
            radio.SetBinding(CustomRadioButton.ButtonColorProperty, "Colour");

            // Two rounds with different commands and brushes show that the bindings follow a
            // change of context, not only the first value.
            foreach (var (tap, colour) in new[] { (new Command(() => { }), Brush.Red), (new Command(() => { }), Brush.Green) })
            {
                layout.BindingContext = new { Tap = tap, Colour = colour };
                Assert.Same(tap, check.Command);
                Assert.Same(tap, radio.Command);
                Assert.Same(colour, radio.ButtonColor);
            }
            // A value set locally replaces the bound brush.
            radio.ButtonColor = Brush.Blue;
            Assert.Same(Brush.Blue, radio.ButtonColor);
            // Checking radio must uncheck other, because both are in group "g".
            radio.IsChecked = true;
            Assert.False(other.IsChecked);
        }
    }
}
