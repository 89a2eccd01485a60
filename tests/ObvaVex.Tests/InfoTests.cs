/*
 * Checks the info screen and holds outbox helpers that ExportTests also uses. NewOutboxFolder
 * snapshots the outbox's subfolders, runs an action, then waits for a new subfolder holding a
 * matching file; NothingSent compares only the subfolder count. Before exporting, the export tests
 * set the GEOLOCATION environment variable and the cached position answer. They then read the
 * position parameter of the last Action_InfoExport analytics event. Other tests cover the
 * diagnostic upload to the cloud folder, and a self-closing message closing even with a question
 * dialog open over it.
 */
using System;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using Firebase.Analytics;
using ObvaVex.Commissioning.Mobile.Resources;
using ObvaVex.Commissioning.Mobile.UI.ViewModels;
using ObvaVex.Commissioning.Resources;
using ObvaVex.Components;
using ObvaVex.Components.Services;
using Xunit;

namespace ObvaVex.Tests
{
    public class InfoTests
    {
        /// <summary>
        /// The cached answer to the share position question: null makes the export ask, and true
        /// skips the question, as the tests below rely on.
        /// </summary>
        private const string PositionAnswerKey = "CachedExportPositionAnswer.2";

        private static IRegistryService Registry => IoC.Instance.Resolve<IRegistryService>();

        /// <summary>
        /// Gets the outbox folder of the mail and share stand-ins.
        /// </summary>
        internal static string Outbox => Path.Combine(IoC.Instance.Resolve<IPlatformService>().ApplicationDataDirectory, "Outbox");

        /// <summary>
        /// Opens the info screen as the side menu does.
        /// </summary>
        internal static InfoViewModel OpenInfo()
        {
            var info = IoC.Instance.Resolve<InfoViewModel>();
            info.ShowInChildPage = false;
            info.Appear();
            return TestHost.WaitForScreen<InfoViewModel>();
        }

        /// <summary>
        /// Runs an action and waits for the outbox folder it writes with a file matching a pattern.
        /// </summary>
        internal static string NewOutboxFolder(Action action, string pattern)
        {
            // Folders already present are remembered, so only a folder created by the action
            // counts.
            var before = Directory.Exists(Outbox) ? Directory.GetDirectories(Outbox) : new string[0];
            action();
            string folder = null;
            // folder is assigned inside the wait condition. A new folder with no matching file yet
            // keeps the wait going, which covers a folder created before its file is written. 60
            // is passed as the wait limit.
            TestHost.WaitFor(() => (folder = (Directory.Exists(Outbox) ? Directory.GetDirectories(Outbox) : new string[0]).Except(before)
                .FirstOrDefault(f => Directory.GetFiles(f, pattern).Length > 0)) != null, 60);
            return folder;
        }

        /// <summary>
        /// Runs an action and checks that the outbox stays as it was once the dialogs are answered.
        /// </summary>
        internal static void NothingSent(Action action)
        {
            var before = Directory.Exists(Outbox) ? Directory.GetDirectories(Outbox).Length : 0;
            action();
            // Once the choice dialogs are gone, a fixed 1.5 second pause gives a late write time
            // to land before the counts are compared.
            TestHost.WaitFor(() => !TestHost.Dialogs().OfType<SelectInputDialogViewModel>().Any());
            System.Threading.Thread.Sleep(1500);
            Assert.Equal(before, Directory.Exists(Outbox) ? Directory.GetDirectories(Outbox).Length : 0);
        }

        /// <summary>
        /// Matches the share position question by its message, for use with TestHost.Answer.
        /// </summary>
        private static bool Position(MessageDialogViewModel dialog) => dialog.Message == ApplicaStrings.SharePosition;

        /// <summary>
        /// The parameter is cast to string, and the tests expect "True" or "False".
        /// </summary>
        private static string InfoExportPosition() => (string)FirebaseAnalytics.Events.ToList().Last(e => e.name == "Action_InfoExport").parameters["pribero_InfoExport_position"];

        [Fact]
        public void InfoShowsItsTabsAndTheDeviceClockAndMailsTheDeviceInfoWithThePosition()
        {
            var workspace = TestHost.ConnectWifi();
            // GEOLOCATION gives the phone a position of 45.5, 12.25, and the null cached answer
            // makes the export ask the question.
            Environment.SetEnvironmentVariable("GEOLOCATION", "45.5,12.25");
            Registry.TrySetValue<bool?>(PositionAnswerKey, null);
            var info = OpenInfo();

            Assert.Equal(ApplicaStrings.ApplicationInfo, info.PageTitle);
            Assert.Contains(info.ApplicaInfos, i => i.Name == ApplicaStrings.Version && i.Value == "1.0.0.0");
            Assert.Contains(info.ApplicaInfos, i => i.Name == ApplicaStrings.DisclaimerTitle && i.ShowMenu);
            TestHost.Click(ApplicaStrings.DeviceInfo);
            Assert.Equal(ApplicaStrings.DeviceInfo, info.PageTitle);
            Assert.Contains(info.DeviceInfos, i => i.Name == ApplicaStrings.SerialNumberAcu && i.Value == workspace.DeviceInfo.SerialNumber);
            var clock = info.DeviceInfos.First(i => i.Name == ApplicaStrings.DeviceDate);
            // Waits twice on the device clock: first until its text parses as a date, then until
            // it changes, which shows the value keeps updating.
            TestHost.WaitFor(() => DateTime.TryParse(clock.Value, out _));
            string shown = clock.Value;
            TestHost.WaitFor(() => clock.Value != shown);

            string folder = NewOutboxFolder(() =>
            {
                TestHost.Click(ApplicaStrings.Export);
                // Yes to the question makes the export report its position as "True".
                TestHost.Answer<MessageDialogViewModel>(Position, RendarelStrings.Yes);
                TestHost.Choose(RendarelStrings.Ok, ApplicaStrings.SendEmail);
            }, "draft.txt");

            // The mailed export holds exactly one PDF, the device info.
            Assert.Single(Directory.GetFiles(folder, "*.pdf"));
            Assert.Contains(ApplicaStrings.DataExportMailSubject, File.ReadAllText(Path.Combine(folder, "draft.txt")));
            Assert.Equal("True", InfoExportPosition());

            TestHost.Click(ApplicaStrings.ApplicationInfo);
            TestHost.Pick(info.ApplicaInfos.First(i => i.Name == ComponentsStrings.Credits));
            var credits = TestHost.WaitForScreen<CreditsViewModel>();
            // Credits list the referenced libraries with their versions and leave out the
            // runtime's own System.Private.CoreLib.
            Assert.Contains("Newtonsoft.Json 13.0.0.0", credits.Libraries);
            Assert.DoesNotContain(credits.Libraries, library => library.StartsWith("System.Private.CoreLib"));
        }

        [Fact]
        public void TheDiagnosticLogIsUploadedToTheCloudWithAMessageThatClosesItself()
        {
            TestHost.ConnectWifi();
            var info = OpenInfo();
            // Screens seen before the click are counted, so only screens shown after it are
            // searched for the message.
            int seen = TestHost.ScreensSeen.Count;

            TestHost.Click(CommissioningStrings.DiagnosisInfo);

            ShowMessageAsyncViewModel toast = null;
            TestHost.WaitFor(() => (toast = TestHost.ScreensSeen.Skip(seen).OfType<ShowMessageAsyncViewModel>().FirstOrDefault()) != null, 60);
            Assert.Equal(ApplicaStrings.DiagnosticUploadMessage, toast.Message);
            // The upload is a .txt under the cloud data folder with diagnostic-logs in its path,
            // and it must contain the platform line.
            var uploaded = Directory.GetFiles(TestHost.CloudData, "*.txt", SearchOption.AllDirectories).Where(f => f.Contains("diagnostic-logs")).ToList();
            Assert.Contains(uploaded, f => File.ReadAllText(f).Contains("Platform: Android"));
            // The message must then leave the open dialogs by itself, within the limit of 10.
            TestHost.WaitFor(() => !TestHost.Dialogs().Contains(toast), 10);
        }

        [Fact]
        public void AMessageClosesItselfUnderADialogOpenedOverIt()
        {
            // Connected first, so that the connection screen's own messages are already shown.
            TestHost.ConnectWifi();
            var dialogs = IoC.Instance.Resolve<IDialogService>();
            // The message is shown asynchronously with 1000 passed as its duration. The question
            // runs through Task.Run, so the test thread stays free to answer it.
            var message = dialogs.ShowMessageAsync(new DialogMessageSettings(ApplicaStrings.DiagnosticUploadMessage, DialogMessageType.Info), 1000);
            var question = Task.Run(() => dialogs.ShowMessage(new DialogMessageSettings(ApplicaStrings.SharePosition, null, DialogMessageType.Question, DialogButton.YesNo)));

            // The message task completes while the question is still open over it; the question is
            // answered only afterwards.
            TestHost.WaitFor(() => message.IsCompleted);
            TestHost.Answer<MessageDialogViewModel>(Position, RendarelStrings.Yes);

            // question.Result blocks until the worker returns the Yes answer.
            Assert.Equal(DialogResult.Yes, question.Result);
            TestHost.WaitFor(() => !TestHost.Dialogs().OfType<ShowMessageAsyncViewModel>().Any());
        }

        [Fact]
        public void TheDeviceInfoGoesWithoutPositionWhenRefusedOrWithoutAFixAndNowhereWhenCancelled()
        {
            TestHost.ConnectWifi();
            Environment.SetEnvironmentVariable("GEOLOCATION", "45.5,12.25");
            Registry.TrySetValue<bool?>(PositionAnswerKey, null);
            var info = OpenInfo();

            NewOutboxFolder(() =>
            {
                TestHost.Click(ApplicaStrings.Export);
                // No to the question sends the PDF with its position reported as "False".
                TestHost.Answer<MessageDialogViewModel>(Position, RendarelStrings.No);
                TestHost.Choose(RendarelStrings.Ok, ApplicaStrings.ShareWith);
            }, "*.pdf");
            Assert.Equal("False", InfoExportPosition());

            // Allowed, but the phone has no fix.
            Environment.SetEnvironmentVariable("GEOLOCATION", null);
            // A cached true skips the question, but with GEOLOCATION cleared the export still
            // reports no position.
            Registry.TrySetValue<bool?>(PositionAnswerKey, true);
            NewOutboxFolder(() =>
            {
                TestHost.Click(ApplicaStrings.Export);
                TestHost.Choose(RendarelStrings.Ok, ApplicaStrings.ShareWith);
            }, "*.pdf");
            Assert.Equal("False", InfoExportPosition());

            // Cancelling at the choice dialog must leave the outbox unchanged.
            NothingSent(() =>
            {
                TestHost.Click(ApplicaStrings.Export);
                TestHost.Choose(RendarelStrings.Cancel);
            });
        }
    }
}
