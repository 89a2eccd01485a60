/*
 * UI tests of the parameter list on a connected simulated controller: showing, searching, editing,
 * exporting, saving configurations, and the paths that refuse or cancel. Helpers open the list,
 * answer a parameter's edit dialog, read the setpoint straight from simulator memory, count saved
 * configurations, and watch the app's Outbox folder for what an export sends. The write checks
 * compare DeviceSP as well as the list, so a value must reach the controller and not only the
 * screen.
 */
using System;
using System.IO;
using System.Linq;
using ObvaVex.Commissioning.BusinessModels;
using ObvaVex.Commissioning.Mobile.Resources;
using ObvaVex.Commissioning.Mobile.Services;
using ObvaVex.Commissioning.Mobile.UI.ViewModels;
using ObvaVex.Commissioning.Resources;
using ObvaVex.Communication;
using ObvaVex.Components.Services;
using Xunit;

namespace ObvaVex.Tests
{
    public class ParameterListTests
    {
        #region Helpers

        /// <summary>
        /// Connects to the default simulator and opens the parameter list, as the side menu does.
        /// </summary>
        private static VariableListViewModel OpenList(out MobileWorkspace workspace)
        {
            workspace = TestHost.ConnectWifi();
            var list = IoC.Instance.Resolve<VariableListViewModel>();
            list.ShowInChildPage = false;
            list.Appear();
            return TestHost.WaitForScreen<VariableListViewModel>();
        }

        /// <summary>
        /// Taps a parameter of the list and answers its edit dialog with a value.
        /// </summary>
        private static Parameter Edit(VariableListViewModel list, string name, string value, string button)
        {
            // Single throws if the name is missing or appears more than once.
            var parameter = list.FilteredParameters.Single(p => p.Name == name);
            TestHost.Pick(parameter);
            // The edit dialog is found by its title, which is the parameter name, and is answered
            // with the given button and value.
            TestHost.Answer<RequestMultipleInputViewModel>(dialog => dialog.Title == name, button, value);
            return parameter;
        }

        /// <summary>
        /// This matches the save button's label, built from the format text with the configuration
        /// word in lower case.
        /// </summary>
        private static string SaveConfiguration => string.Format(ApplicaStrings.SaveConfiguration, CommissioningStrings.Configuration.ToLower());

        /// <summary>
        /// These tests treat this as the device's SP, read as a 32-bit integer from four bytes of
        /// the default simulator's memory.
        /// </summary>
        private static int DeviceSP => BitConverter.ToInt32(SimulatedController.Default.ReadMemory(256, 4), 0);

        /// <summary>
        /// A missing folder counts as zero saved configurations.
        /// </summary>
        private static int Saved(MobileWorkspace workspace) => Directory.Exists(workspace.ConfigurationsFolder) ? Directory.GetFiles(workspace.ConfigurationsFolder).Length : 0;

        private static string[] Outbox()
        {
            string outbox = Path.Combine(IoC.Instance.Resolve<IPlatformService>().ApplicationDataDirectory, "Outbox");
            // Each item sent is a subfolder of Outbox; if the Outbox folder is missing, an empty
            // array is returned.
            return Directory.Exists(outbox) ? Directory.GetDirectories(outbox) : new string[0];
        }

        /// <summary>
        /// Runs what sends something, and gives the outbox folder it filled once it holds a file of a pattern.
        /// </summary>
        internal static string Sent(Action send, string pattern)
        {
            // A snapshot is taken before sending, so only a folder that is new afterwards is
            // returned.
            var before = Outbox();
            send();
            string folder = null;
            // The wait needs both a new folder and a file matching the pattern in it, since a new
            // folder alone may still be empty.
            TestHost.WaitFor(() => (folder = Outbox().Except(before).FirstOrDefault()) != null && Directory.GetFiles(folder, pattern).Length > 0);
            return folder;
        }

        /// <summary>
        /// Runs an action while the reports folder cannot be made (a file has its name), then asserts that nothing was sent.
        /// </summary>
        internal static void WithoutReportsFolder(MobileWorkspace workspace, Action action)
        {
            var before = Outbox();
            string reports = workspace.PersonalPaths.ReportsFolder;
            if (Directory.Exists(reports))
                Directory.Delete(reports, true);
            // With the directory removed and a file created at its path, any attempt to create the
            // reports folder fails.
            File.WriteAllText(reports, string.Empty);
            try
            {
                action();
            }
            finally
            {
                // The blocking file is deleted even if the action fails, so later tests can create
                // the folder.
                File.Delete(reports);
            }
            // An unchanged Outbox shows that nothing was sent.
            Assert.Equal(before, Outbox());
        }

        #endregion

        [Fact]
        public void TheListShowsSearchesWritesExportsSavesAndGoesToAlarms()
        {
            var list = OpenList(out var workspace);
            // The simulator starts with SP at 4.
            Assert.Equal("4", list.FilteredParameters.Single(p => p.Name == "SP").Value);

            // The search text takes effect only when ProcessParametersOperation runs; only T1
            // matches "temp".
            workspace.SearchText = "temp";
            _ = workspace.ProcessParametersOperation(WorkspaceContext.ShowOnShortcuts);
            Assert.Equal(new[] { "T1" }, list.FilteredParameters.Select(p => p.Name));
            workspace.SearchText = string.Empty;
            _ = workspace.ProcessParametersOperation(WorkspaceContext.ShowOnShortcuts);

            var sp = Edit(list, "SP", "12", RendarelStrings.Ok);
            // The wait lasts until both the controller and the list show 12.
            TestHost.WaitFor(() => DeviceSP == 12 && sp.Value == "12");
            // 99 is above this parameter's maximum of 50, so it is refused with a message and the
            // controller keeps 12.
            Edit(list, "SP", "99", RendarelStrings.Ok);
            TestHost.Answer<MessageDialogViewModel>(dialog => dialog.Message == "The value is higher than 50", RendarelStrings.Ok);
            Assert.Equal(12, DeviceSP);

            // The export is confirmed with Ok and sent by email, which leaves a draft.txt and a
            // CSV in a new Outbox folder.
            string mail = Sent(() => { TestHost.Click(ApplicaStrings.Export); TestHost.Choose(RendarelStrings.Ok, ApplicaStrings.SendEmail); }, "draft.txt");
            Assert.StartsWith("Subject: " + ApplicaStrings.DataExportMailSubject, File.ReadAllText(Path.Combine(mail, "draft.txt")));
            // The CSV row holds the name, the description and the new value.
            Assert.Contains("SP,Setpoint,12,", File.ReadAllText(Directory.GetFiles(mail, "*.csv").Single()));
            Sent(() => { TestHost.Click(ApplicaStrings.Export); TestHost.Choose(RendarelStrings.Ok, ApplicaStrings.ShareWith); }, "*.csv");

            TestHost.Click(SaveConfiguration);
            TestHost.Answer<RequestMultipleInputViewModel>(dialog => true, RendarelStrings.Ok, "Saved");
            // Saving as "Saved" writes Saved.cfg to the cloud data and to the local configurations
            // folder.
            TestHost.WaitFor(() => Directory.GetFiles(TestHost.CloudData, "Saved.cfg", SearchOption.AllDirectories).Length == 1);
            Assert.True(File.Exists(Path.Combine(workspace.ConfigurationsFolder, "Saved.cfg")));

            // Controlla has no configurations, so no clone.
            Assert.ThrowsAny<Exception>(() => TestHost.Click(ApplicaStrings.Clone));
            // The Alarms button opens the alarm list.
            TestHost.Click(ApplicaStrings.Alarms);
            TestHost.WaitForScreen<AlarmListViewModel>();
        }

        [Fact]
        public void RefusedWritesAndNamesLeaveTheControllerAndTheConfigurationsAsTheyWere()
        {
            var list = OpenList(out var workspace);

            // A read-only parameter opens no editor; a value that is not a number is refused with its message.
            TestHost.Pick(list.FilteredParameters.Single(p => p.Name == "T1"));
            Edit(list, "SP", "abc", RendarelStrings.Ok);
            TestHost.Answer<MessageDialogViewModel>(dialog => dialog.Message == ApplicaStrings.InsertedValueIsNotValid, RendarelStrings.Ok);
            // After the refusal, no edit dialog stays open.
            Assert.Empty(TestHost.Dialogs().OfType<RequestMultipleInputViewModel>());
            Assert.Equal(4, DeviceSP);

            // A configuration name that is no file name is refused with a toast that closes itself.
            int saved = Saved(workspace);
            TestHost.Click(SaveConfiguration);
            // The name "a.b" is refused.
            TestHost.Answer<RequestMultipleInputViewModel>(dialog => true, RendarelStrings.Ok, "a.b");
            ShowMessageAsyncViewModel toast = null;
            TestHost.WaitFor(() => (toast = TestHost.Dialogs().OfType<ShowMessageAsyncViewModel>().FirstOrDefault()) != null);
            Assert.StartsWith("Invalid", toast.Message);
            // The toast closes without being answered.
            TestHost.WaitFor(() => !TestHost.Dialogs().Contains(toast));
            Assert.Equal(saved, Saved(workspace));
        }

        [Fact]
        public void CancelledDialogsWriteSendAndSaveNothing()
        {
            var list = OpenList(out var workspace);
            var before = Outbox();
            int saved = Saved(workspace);

            // Each dialog is cancelled: the edit, the export choice and the save name.
            var sp = Edit(list, "SP", "7", RendarelStrings.Cancel);
            TestHost.Click(ApplicaStrings.Export);
            TestHost.Choose(RendarelStrings.Cancel);
            TestHost.Click(SaveConfiguration);
            TestHost.Answer<RequestMultipleInputViewModel>(dialog => true, RendarelStrings.Cancel);

            Assert.Equal("4", sp.Value);
            Assert.Equal(4, DeviceSP);
            Assert.Equal(before, Outbox());
            Assert.Equal(saved, Saved(workspace));
        }

        [Fact]
        public void AnExportThatCannotBeWrittenShowsAnErrorAndSendsNothing()
        {
            var list = OpenList(out var workspace);

            // With the reports folder blocked, the export fails with UnknownError, and
            // WithoutReportsFolder checks that nothing was sent.
            WithoutReportsFolder(workspace, () =>
            {
                TestHost.Click(ApplicaStrings.Export);
                TestHost.Answer<MessageDialogViewModel>(dialog => dialog.Message == ApplicaStrings.UnknownError, RendarelStrings.Ok);
            });
        }
    }
}
