/*
 * Checks that importing a saved configuration applies what the device accepts and lists the rest
 * as warnings. Saved writes a ConfigurationData through SecuredData into the workspace's
 * configurations folder and opens the configurations screen; picking an entry imports it. A
 * refused or unknown value opens the warnings screen. There, Export mails the import log and the
 * file, and Clear empties the warnings. A clean import stays on the configurations screen, and a
 * file edited by hand is reported as damaged.
 */
using System;
using System.IO;
using System.Linq;
using ObvaVex.Commissioning.BusinessModels;
using ObvaVex.Commissioning.Mobile.Resources;
using ObvaVex.Commissioning.Mobile.Services;
using ObvaVex.Commissioning.Mobile.UI.ViewModels;
using Xunit;

namespace ObvaVex.Tests
{
    public class ImportWarningsTests
    {
        /// <summary>
        /// Puts a configuration among the saved ones, as another phone saved it, and opens the configurations screen.
        /// </summary>
        private static ConfigurationsListViewModel Saved(MobileWorkspace workspace, string name, params (string name, string value)[] values)
        {
            var data = new ConfigurationData { Name = name };
            data.Parameters.AddRange(values.Select(v => new Variable { Name = v.name, Value = v.value }));
            Directory.CreateDirectory(workspace.ConfigurationsFolder);
            // Written through SecuredData, so a later edit to the file's text makes the import
            // report it as damaged.
            SecuredData<ConfigurationData>.Save(data, Path.Combine(workspace.ConfigurationsFolder, name + ".cfg"));
            var screen = IoC.Instance.Resolve<ConfigurationsListViewModel>();
            // Opened with ShowInChildPage off, as InfoTests.OpenInfo does, before waiting for it
            // to become the screen.
            screen.ShowInChildPage = false;
            screen.Appear();
            return TestHost.WaitForScreen<ConfigurationsListViewModel>();
        }

        [Fact]
        public void AnImportWithARefusedValueListsItsWarningsMailsTheLogAndClears()
        {
            var workspace = TestHost.ConnectWifi();
            // A unique name on each run, so the file and the outbox draft found by this name
            // belong to this test.
            string name = "Refused" + Guid.NewGuid().ToString("N");
            // SP 99 is the refused value; DIF 3.5 must still be applied, as asserted below.
            var configurations = Saved(workspace, name, ("SP", "99"), ("DIF", "3.5"));

            TestHost.Pick<ConfigurationListView_ElementAdapter>(c => c.Name == name);

            var warnings = TestHost.WaitForScreen<WarningsListViewModel>();
            // Only SP is reported, and its description starts with the parameter name and a colon.
            Assert.StartsWith("SP: ", Assert.Single(warnings.Warnings).Description);
            Assert.Equal("3.5", workspace.ActiveProfile.Parameters.Single(p => p.Name == "DIF").Value);
            TestHost.Click(ApplicaStrings.Export);
            string draft = null, outbox = Path.Combine(TestHost.AppData, ".local", "share", "Outbox");
            // draft is assigned inside the wait condition: every outbox folder is searched for a
            // draft.txt that mentions the configuration name.
            TestHost.WaitFor(() => Directory.Exists(outbox) && (draft = Directory.GetFiles(outbox, "draft.txt", SearchOption.AllDirectories)
                .FirstOrDefault(d => File.ReadAllText(d).Contains(name))) != null);
            // The import log sits next to the draft as <name>_Import_logs.csv and contains the
            // warning's text; the configuration file is attached beside it.
            Assert.Contains(Assert.Single(warnings.Warnings).Description, File.ReadAllText(Path.Combine(Path.GetDirectoryName(draft), name + "_Import_logs.csv")));
            Assert.True(File.Exists(Path.Combine(Path.GetDirectoryName(draft), name + ".cfg")));

            TestHost.Click(ApplicaStrings.Clear);
            // Clear sets the warnings and the screen's diagnostic container to null, and the
            // configurations screen shows again.
            Assert.Null(warnings.Warnings);
            Assert.Null(configurations.ImportDiagnosticContainer);
            TestHost.WaitForScreen<ConfigurationsListViewModel>();
        }

        [Fact]
        public void AnUnknownOrReadOnlyParameterAndADamagedFileAreWarningsAndACleanImportHasNone()
        {
            var workspace = TestHost.ConnectWifi();
            string name = "Mixed" + Guid.NewGuid().ToString("N");
            var configurations = Saved(workspace, name, ("T1", "30"), ("NOPE", "1"), ("SP", "12"));

            TestHost.Pick<ConfigurationListView_ElementAdapter>(c => c.Name == name);
            // Warnings follow the order of the saved parameters, and SP 12, placed after them, is
            // still applied.
            Assert.Equal(new[] { "T1: Error", "NOPE: Error" }, TestHost.WaitForScreen<WarningsListViewModel>().Warnings.Select(w => w.Description));
            Assert.Equal("12", workspace.ActiveProfile.Parameters.Single(p => p.Name == "SP").Value);

            string clean = "Clean" + Guid.NewGuid().ToString("N");
            configurations = Saved(workspace, clean, ("SP", "10"));
            TestHost.Pick<ConfigurationListView_ElementAdapter>(c => c.Name == clean);
            Assert.Equal("10", workspace.ActiveProfile.Parameters.Single(p => p.Name == "SP").Value);
            // With no warnings, the configurations screen stays current and keeps no diagnostic
            // container.
            Assert.Same(configurations, TestHost.Screen.BindingContext);
            Assert.Null(configurations.ImportDiagnosticContainer);

            string path = configurations.Configurations.Single(c => c.Name == clean).Path;
            // Changes the stored value from 10 to 11 by plain text replacement, bypassing
            // SecuredData, so the next import reports the file as damaged.
            File.WriteAllText(path, File.ReadAllText(path).Replace(">10<", ">11<"));
            TestHost.Pick<ConfigurationListView_ElementAdapter>(c => c.Name == clean);
            Assert.Contains("damaged", Assert.Single(TestHost.WaitForScreen<WarningsListViewModel>().Warnings).Description);
        }
    }
}
