/*
 * Drives the alarm screens end to end against the simulated controller through TestHost. The tests
 * connect over Wi-Fi, open screens, click buttons by their text and answer dialogs. They then
 * check both the view models and the controller's own state. Conditions are awaited with
 * TestHost.WaitFor, since screens load their data asynchronously. The tests expect the default
 * device to hold two alarm names, one active alarm and a two-entry log. The global alarms flag is
 * changed only inside try/finally, and the device's family only after ResetAll.
 */
using System.IO;
using System.Linq;
using NPOI.XSSF.UserModel;
using ObvaVex.Commissioning.BusinessModels;
using ObvaVex.Commissioning.Mobile;
using ObvaVex.Commissioning.Mobile.Resources;
using ObvaVex.Commissioning.Mobile.UI;
using ObvaVex.Commissioning.Mobile.UI.ViewModels;
using ObvaVex.Communication;
using Xamarin.Forms;
using Xunit;

namespace ObvaVex.Tests
{
    public class AlarmsTests
    {
        /// <summary>
        /// Opens the alarm screen, as the side menu does.
        /// </summary>
        private static AlarmListViewModel OpenAlarms()
        {
            var alarms = IoC.Instance.Resolve<AlarmListViewModel>();
            alarms.ShowInChildPage = false;
            alarms.Appear();
            return TestHost.WaitForScreen<AlarmListViewModel>();
        }

        [Fact]
        public void TheSessionGivesTheAlarmScreensTheDeviceAlarmsAndItsFamily()
        {
            var workspace = TestHost.ConnectWifi();

            // The names are sorted so the check does not depend on the order in which alarms come
            // back.
            Assert.Equal(new[] { "High temperature", "Low pressure" }, workspace.Workspace.Alarms.Select(a => a.Name).OrderBy(n => n));
            // Single fails unless exactly one parameter carries the active-alarm attribute.
            var on = workspace.ActiveProfile.Parameters.Single(p => p.HasAttribute(ParameterAttributes.ActiveAlarm));
            Assert.True(on.HasAttribute(ParameterAttributes.Alarm) && on.HasAttribute(ParameterAttributes.ResetProtectedParam) && on.Watch != null);
            Assert.True(workspace.ActiveProfile.Parameters.Single(p => p.HasAttribute(ParameterAttributes.Alarms)).HasAttribute(ParameterAttributes.ResetLogParam));
            // The default device maps to UNKNOWN; the family and model set below are expected to
            // map to Legacy1.
            Assert.Equal(DeviceType.UNKNOWN, workspace.ConnectedDeviceType);

            // Controlla shows no Alarms entry; an app that supports alarms does.
            var menu = ((App)Application.Current).MasterPageViewModel;
            Assert.DoesNotContain(menu.MasterPageItems, item => item.Title == ApplicaStrings.Alarms);
            bool support = ApplicationConstants.AlarmsSupport;
            // The menu items are read again after the flag changes, so the test expects them to
            // follow the flag when read. The finally block restores the flag for later tests.
            ApplicationConstants.AlarmsSupport = true;
            try
            {
                Assert.Contains(menu.MasterPageItems, item => item.Title == ApplicaStrings.Alarms);
            }
            finally
            {
                ApplicationConstants.AlarmsSupport = support;
            }

            // A device of a legacy family.
            SimulatedController.ResetAll();
            SimulatedController.Default.DeviceID.DevFamilyID = 2;
            SimulatedController.Default.DeviceID.DevModelID = 1;
            MasterPageViewModel.ConnectPageViewModelFactory().Appear();
            TestHost.WaitForScreen<ConnectionViewModel>();
            TestHost.Click(ApplicaStrings.Wifi);
            // Waits for both the dynamic screen and DataLoaded, so the device type is read only
            // after the new session has finished loading.
            TestHost.WaitFor(() => TestHost.Screen.BindingContext is DynamicUIViewModel && workspace.DataLoaded);
            Assert.Equal(DeviceType.Legacy1, workspace.ConnectedDeviceType);
        }

        [Fact]
        public void TheAlarmScreenShowsMailsResetsClearsAndRefreshesTheDeviceAlarms()
        {
            TestHost.ConnectWifi();
            var controller = SimulatedController.Default;
            var alarms = OpenAlarms();
            TestHost.WaitFor(() => alarms.ActiveAlarmItemList.Count == 1);
            Assert.True(alarms.ShowTab && alarms.EnableAlarmReset && alarms.EnableLogReset);
            Assert.Equal("High temperature", alarms.ActiveAlarmItemList[0].Description);

            TestHost.Click(ApplicaStrings.AlarmHistory);
            TestHost.WaitFor(() => alarms.HistoryAlarmItemList.Count == 2);
            // The history is expected in this order, Low pressure before High temperature, not in
            // code order.
            Assert.Equal(new[] { "Low pressure", "High temperature" }, alarms.HistoryAlarmItemList.Select(a => a.Description));
            TestHost.Pick(alarms.HistoryAlarmItemList[0]);
            // Picking an entry is expected to show its code as the title and its description as
            // the message; OK closes the dialog.
            TestHost.Answer<MessageDialogViewModel>(dialog => dialog.Title == "7" && dialog.Message == "Low pressure", RendarelStrings.Ok);

            // Sent returns the folder the draft was written to. The report is the only xlsx file
            // in it, and row 1, cell 2 (both zero-based) must hold the first history description.
            string mail = ParameterListTests.Sent(() => TestHost.Click(ApplicaStrings.SendEmail), "draft.txt");
            Assert.StartsWith("Subject: " + ApplicaStrings.AlarmHistoryMailSubject, File.ReadAllText(Path.Combine(mail, "draft.txt")));
            var report = new XSSFWorkbook(Directory.GetFiles(mail, "*.xlsx").Single()).GetSheetAt(0);
            Assert.Equal("Low pressure", report.GetRow(1).GetCell(2).StringCellValue);

            TestHost.Click(ApplicaStrings.ActiveAlarms);
            // Reset is clicked on the active tab, where the shared button reads Reset; on the
            // history tab the same button reads Clear Logs.
            TestHost.Click(ApplicaStrings.ResetAlarms);
            TestHost.WaitFor(() => alarms.ActiveAlarmItemList.Count == 0);
            Assert.Empty(controller.ActiveAlarms);

            TestHost.Click(ApplicaStrings.AlarmHistory);
            TestHost.Click(ApplicaStrings.ClearLogs);
            TestHost.WaitFor(() => alarms.IsHistorySelected && alarms.HistoryAlarmItemList.Count == 0);
            Assert.Empty(controller.AlarmLog);

            // A newly raised alarm 7 is expected to reach the history only after Refresh, marked
            // Active.
            controller.RaiseAlarm(7);
            TestHost.Click(ApplicaStrings.Refresh);
            TestHost.WaitFor(() => alarms.HistoryAlarmItemList.Count == 1 && alarms.HistoryAlarmItemList[0].Status == AlarmStatus.Active);
        }

        [Fact]
        public void AReportThatCannotBeWrittenSendsNothing()
        {
            var workspace = TestHost.ConnectWifi();
            var alarms = OpenAlarms();

            // With the reports folder unavailable, sending must fail with the UnknownError message
            // and leave the alarm screen in place.
            ParameterListTests.WithoutReportsFolder(workspace, () => TestHost.Click(ApplicaStrings.SendEmail));
            TestHost.Answer<MessageDialogViewModel>(message => message.Message == ApplicaStrings.UnknownError, RendarelStrings.Ok);
            Assert.Same(alarms, TestHost.Screen.BindingContext);
        }
    }
}
