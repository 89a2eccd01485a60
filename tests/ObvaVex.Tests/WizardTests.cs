/*
 * Tests the wizard that the package can show as the home screen. It opens as home while its flag
 * is set, and its taps write parameter values and lead to a page comparing values with the
 * recommended configuration. Element visibility is decided by rule expressions and by which
 * parameters the device has. Missing pages are reported as errors, and missing texts fall back to
 * their keys.
 */
using System;
using System.Linq;
using ObvaVex.Commissioning.DataModels;
using ObvaVex.Commissioning.Mobile.Resources;
using ObvaVex.Commissioning.Mobile.Services;
using ObvaVex.Commissioning.Mobile.UI.ViewModels;
using ObvaVex.Commissioning.ViewModels;
using ObvaVex.Communication;
using Xunit;

namespace ObvaVex.Tests
{
    public class WizardTests
    {
        /// <summary>
        /// Resolves the workspace anew on every access, so it always reflects the current
        /// connection.
        /// </summary>
        private static MobileWorkspace Workspace => (MobileWorkspace)IoC.Instance.Resolve<WorkspaceDesignerViewModel>();

        [Fact]
        public void TheWizardOpensAsHomeWhileItsFlagIsSetAndItsTapsSetAValueAndOpenTheComparePage()
        {
            TestHost.Start();
            SimulatedController.ResetAll();
            // Writes 1 at address 266 before connecting; with that, the test expects the wizard to
            // open as home.
            SimulatedController.Default.WriteMemory(266, new byte[] { 1 });
            MasterPageViewModel.ConnectPageViewModelFactory().Appear();
            TestHost.WaitForScreen<ConnectionViewModel>();
            TestHost.Click(ApplicaStrings.Wifi);

            var wizard = TestHost.WaitForScreen<WizardViewModel>(30);
            Assert.Equal("Setpoint", TestHost.Screen.Title);
            Assert.Equal(new[] { "Tap the setpoint to set it to 6.", "Setpoint" }, wizard.Elements.Select(e => e.Title + e.ParameterName));
            TestHost.Click("Setpoint");
            // Tapping the Setpoint element writes 6 as a 4-byte integer at address 256. WaitFor
            // allows for the write to happen asynchronously.
            TestHost.WaitFor(() => BitConverter.ToInt32(SimulatedController.Default.ReadMemory(256, 4), 0) == 6);
            TestHost.Click("Next");
            TestHost.WaitFor(() => TestHost.Screen.Title == "Changes to the recommended configuration");
            var change = Assert.Single(wizard.CompareElements);
            // The compare page lists only DIF, whose current 2.5 differs from the recommended 2.
            Assert.Equal(("DIF", "2.5", "2"), (change.Name, change.CurrentValue, change.NewValue));

            // The flag cleared, home is the package's web display again.
            Workspace.ActiveProfile.Parameters.First(p => p.Name == "wizard_on").Value = "false";
            MasterPageViewModel.HomeViewModelFactory().Appear();
            TestHost.WaitForScreen<DynamicUIViewModel>();
        }

        [Fact]
        public void AnElementShowsWhenItsRuleHoldsOrCannotBeReadAndAParameterOnlyWhenTheDeviceHasIt()
        {
            var workspace = TestHost.ConnectWifi();
            // Builds an adapter for one element in the connected workspace and reads whether it
            // would be shown.
            bool Visible(WizardElement element) => new WizardViewModel.WizardElementAdapter(element, workspace, null).IsVisible;

            // An empty rule shows, and true or false expressions show or hide. "SP >" cannot be
            // parsed and still shows. SP is 4 in the package, so "SP > 10" hides.
            foreach (var (rule, visible) in new[] { ("", true), ("SP > 0", true), ("SP > 10", false), ("SP == 4 && DIF > 2", true), ("false", false), ("SP >", true) })
                Assert.True(Visible(new WizardPageText { Visibility = rule }) == visible, rule);
            var setpoint = new WizardPageParam { Parameter = "SP", Value = "6" };
            Assert.True(Visible(setpoint));
            // A parameter element with a Value gets exactly one SetParameterValue action carrying
            // that parameter and value.
            var action = Assert.Single(setpoint.Actions);
            Assert.Equal((ActionType.SetParameterValue, "SP", "6"), (action.Type, action.Param, action.Value));
            // A parameter the device lacks hides its element even without a rule, and a false rule
            // hides one the device has.
            Assert.False(Visible(new WizardPageParam { Parameter = "NOPE" }));
            Assert.False(Visible(new WizardPageParam { Parameter = "SP", Visibility = "SP > 10" }));
        }

        [Fact]
        public void APageTheWizardLacksIsAnErrorAndATextItLacksShowsItsKey()
        {
            TestHost.ConnectWifi();
            var wizard = IoC.Instance.Resolve<WizardViewModel>();

            // A missing or empty page id returns the Error text and leaves the current page,
            // "setpoint", in place.
            Assert.Equal(ApplicaStrings.Error, wizard.LoadPage("missing"));
            Assert.Equal(ApplicaStrings.Error, wizard.LoadPage(""));
            Assert.Equal("setpoint", wizard.Page.ID);
            Assert.Equal("Setpoint", WizardViewModel.GetLocalizedTextFromKey(wizard.CurrentLanguage, "SP"));
            // A key without a translation returns the key itself, so does a null language, and a
            // null key returns an empty string.
            Assert.Equal("unknown_key", WizardViewModel.GetLocalizedTextFromKey(wizard.CurrentLanguage, "unknown_key"));
            Assert.Equal("SP", WizardViewModel.GetLocalizedTextFromKey(null, "SP"));
            Assert.Equal(string.Empty, WizardViewModel.GetLocalizedTextFromKey(wizard.CurrentLanguage, null));
        }
    }
}
