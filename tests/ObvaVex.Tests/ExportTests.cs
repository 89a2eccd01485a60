/*
 * Checks the export features end to end. ExportAll zips the parameters, logs, alarms and a device
 * info PDF into a mail draft, and the disclaimer is shared as a PDF. Three exports must write
 * nothing at all. Each test answers the dialogs through TestHost and uses
 * InfoTests.NewOutboxFolder or NothingSent to see what reached the outbox. The PDF check reads the
 * first page's content stream with PdfSharpCore and searches it for the hex glyph runs built by
 * Glyphs.
 */
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Text;
using ObvaVex.Commissioning.Mobile.Resources;
using ObvaVex.Commissioning.Mobile.UI.ViewModels;
using ObvaVex.Commissioning.Mobile.Utils;
using ObvaVex.Commissioning.Resources;
using ObvaVex.Components.Services;
using PdfSharpCore.Pdf.IO;
using Xunit;

namespace ObvaVex.Tests
{
    public class ExportTests
    {
        /// <summary>
        /// Gets a text as the PDFs write it: each character as its glyph of DejaVu Sans, numbered 29 below its code.
        /// </summary>
        private static string Glyphs(string text) => string.Concat(text.Select(c => (c - 29).ToString("X4")));

        [Fact]
        public void ExportAllMailsOneZipOfParametersLogsAndDeviceInfo()
        {
            var workspace = TestHost.ConnectWifi();
            // A stored false as the cached position answer means this export does not stop to ask
            // about the position.
            IoC.Instance.Resolve<IRegistryService>().TrySetValue<bool?>("CachedExportPositionAnswer.2", false);
            // The first export: no logs kept on the phone yet.
            string logs = Path.Combine(IoC.Instance.Resolve<IPlatformService>().ApplicationDataDirectory, "Logs", workspace.DeviceInfo.SerialNumber + ".xml");
            if (File.Exists(logs))
                File.Delete(logs);

            // Returns the new outbox folder once it holds a draft.txt, the file the mail path
            // writes.
            string folder = InfoTests.NewOutboxFolder(() =>
            {
                workspace.ExportAll(false);
                // Confirms the export dialog and picks sending by mail.
                TestHost.Choose(RendarelStrings.Ok, ApplicaStrings.SendEmail);
            }, "draft.txt");

            using (var zip = ZipFile.OpenRead(Directory.GetFiles(folder, "*.zip").Single()))
            {
                var names = zip.Entries.Select(e => e.Name).ToList();
                // Entry names carry the localized titles with spaces turned into underscores,
                // hence the Replace calls.
                Assert.Contains(names, n => n.Contains(ApplicaStrings.ParameterList.Replace(' ', '_')));
                Assert.Contains(names, n => n.Contains("_" + CommissioningStrings.Logs + "_"));
                Assert.Contains(names, n => n.Contains(ApplicaStrings.ActiveAlarms.Replace(' ', '_')));
                Assert.Contains(names, n => n.Contains(ApplicaStrings.DeviceInfo.Replace(' ', '_')) && n.EndsWith(".pdf"));
                // The device's date, not its placeholder.
                var file = new MemoryStream();
                zip.Entries.Single(e => e.Name.EndsWith(".pdf")).Open().CopyTo(file);
                // Decodes the first page's unfiltered content as ASCII and strips line breaks, so
                // a glyph run split across lines still matches.
                string pdf = Encoding.ASCII.GetString(PdfReader.Open(file, PdfDocumentOpenMode.ReadOnly).Pages[0].Contents.CreateSingleContent().Stream.UnfilteredValue).Replace("\n", "");
                Assert.Contains(Glyphs(ApplicaStrings.DeviceDate), pdf);
                Assert.DoesNotContain(Glyphs(ApplicaStrings.Loading), pdf);
            }
            // The mail draft carries the export's subject line.
            Assert.Contains(ApplicaStrings.DataExportMailSubject, File.ReadAllText(Path.Combine(folder, "draft.txt")));
        }

        [Fact]
        public void TheDisclaimerRowShowsItsTextAndSharesTheDocumentAsAPdf()
        {
            // Connected first, as in the other tests, so that the connection screen's own messages are already shown.
            TestHost.ConnectWifi();
            // The disclaimer row is found by its localized title. The first pick opens its menu,
            // choosing the title shows the text, and Ok dismisses it.
            var row = InfoTests.OpenInfo().ApplicaInfos.First(i => i.Name == ApplicaStrings.DisclaimerTitle);
            TestHost.Pick(row);
            TestHost.Choose(RendarelStrings.Ok, ApplicaStrings.DisclaimerTitle);
            TestHost.Answer<MessageDialogViewModel>(dialog => dialog.Message == ApplicaStrings.DisclaimerText, RendarelStrings.Ok);

            string folder = InfoTests.NewOutboxFolder(() =>
            {
                TestHost.Pick(row);
                // The second pick chooses Export from the row's menu and then the share option,
                // which writes the PDF to the outbox.
                TestHost.Answer<SelectInputDialogViewModel>(menu => menu.Title == ApplicaStrings.DisclaimerTitle, RendarelStrings.Ok, ApplicaStrings.Export);
                TestHost.Choose(RendarelStrings.Ok, ApplicaStrings.ShareWith);
            }, "*.pdf");

            // The shared file is named after the disclaimer title.
            Assert.EndsWith(ApplicaStrings.DisclaimerTitle + ".pdf", Directory.GetFiles(folder).Single());
        }

        [Fact]
        public void ExportsCancelledOrWithNothingToSendSendNothing()
        {
            var workspace = TestHost.ConnectWifi();

            // Cancelling the choice dialog must send nothing, even with parameters and logs
            // selected.
            InfoTests.NothingSent(() =>
            {
                workspace.ExportAll(true, new Dictionary<string, bool> { [ApplicaStrings.ParameterList] = true, [CommissioningStrings.Logs] = true });
                TestHost.Choose(RendarelStrings.Cancel);
            });
            // Only the alarm history, which this device has not.
            InfoTests.NothingSent(() =>
            {
                workspace.ExportAll(false, new Dictionary<string, bool> { [ApplicaStrings.AlarmHistory] = true });
                // With nothing exportable, a NoExportableFiles message appears and has to be
                // dismissed with Ok before the outbox is compared.
                TestHost.WaitFor(() => TestHost.Shown.BindingContext is MessageDialogViewModel m && m.Message == ApplicaStrings.NoExportableFiles);
                TestHost.Click(RendarelStrings.Ok);
            });
            InfoTests.NothingSent(() =>
            {
                // Calling ExportDocument directly and then cancelling writes nothing either.
                ApplicationUtils.ExportDocument(ApplicaStrings.DisclaimerTitle, ApplicaStrings.DisclaimerText);
                TestHost.Choose(RendarelStrings.Cancel);
            });
        }
    }
}
