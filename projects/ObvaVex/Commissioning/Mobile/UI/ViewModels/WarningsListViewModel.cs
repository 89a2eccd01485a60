/*
 * Shows the issues of a configuration import as a list, and lets the user either discard them or
 * mail them out as a CSV log. SetConfigurationsListViewModel must be called first. It stores the
 * source view model and wraps each issue of its ImportDiagnosticContainer in a WarningAdapter.
 * Clear, ExportLog and CanExportLog all read that same view model and container. Clearing also
 * sets the container on the source view model to null, so the diagnostics are gone for both views.
 */
using ObvaVex.Commissioning.BusinessModels;
using ObvaVex.Commissioning.Mobile.Resources;
using ObvaVex.Commissioning.Mobile.Services;
using ObvaVex.Commissioning.Mobile.ViewModels.BaseClasses;
using ObvaVex.Commissioning.Mobile.ViewModels.DataModel;
using ObvaVex.Components.Commands;
using ObvaVex.Components.Services;
using ObvaVex.Utils;
using System.Collections.ObjectModel;
using System.IO;
using System.Linq;

namespace ObvaVex.Commissioning.Mobile.UI.ViewModels
{
    public class WarningsListViewModel : BaseMobileNavigableViewModel
    {
        #region Class: WarningAdapter

        /// <summary>
        /// Wraps one diagnostic for binding. Description reads straight through to the wrapped
        /// entity, and Action is left for the caller to assign.
        /// </summary>
        public class WarningAdapter
        {
            public DataModels.Diagnostic DiagnosticEntity { get; private set; }

            public string Description { get { return this.DiagnosticEntity.Description; } }

            public DelegateCommand<WarningAdapter> Action { get; set; }

            public WarningAdapter(DataModels.Diagnostic diagnosticEntity)
            {
                this.DiagnosticEntity = diagnosticEntity;
            }
        }

        #endregion Class: WarningAdapter


        #region Attributes

        private ObservableCollection<WarningAdapter> warnings;

        private readonly DelegateCommand clearCommand;

        private readonly DelegateCommand exportLogCommand;

        #endregion Attributes


        #region Properties

        public ObservableCollection<WarningAdapter> Warnings { get { return this.warnings; } }

        public ConfigurationsListViewModel ConfigurationsListViewModel { get; private set; }


        public DelegateCommand Clear { get { return this.clearCommand; } }

        public DelegateCommand ExportLog { get { return this.exportLogCommand; } }

        #endregion Properties


        #region Construction

        public WarningsListViewModel()
        {
            this.clearCommand = new DelegateCommand(ExecuteClear);
            this.exportLogCommand = new DelegateCommand(ExecuteExportLog, CanExportLog);

            this.PageTitle = ApplicaStrings.Warning;
        }

        #endregion Construction


        #region Commands

        /// <summary>
        /// Resets the shared container before the local list, then raises the change for Warnings
        /// so the bound list empties before the page is dismissed.
        /// </summary>
        private void ExecuteClear()
        {
            this.ConfigurationsListViewModel.ImportDiagnosticContainer = null;
            this.warnings = null;

            OnPropertyChanged("Warnings");

            Disappear();
        }

        /// <summary>
        /// Runs the whole export through TaskUtils.DoAction, tagged with the method name. Any
        /// exception inside the block is caught and replaced by an error dialog, with 2000 passed
        /// as its second argument.
        /// </summary>
        private void ExecuteExportLog()
        {
            _ = TaskUtils.DoAction(() =>
            {
                try
                {
                    ConfigurationListView_ElementAdapter configuration = this.ConfigurationsListViewModel.ConfigurationAdapterWithDiagnostic;
                    // For a configuration named Pump and an ImportLogs text of "Import logs", the
                    // file is Pump_Import_logs.csv. Spaces are replaced only in the localized
                    // text, not in the configuration name.
                    string filename = $"{configuration.Name}_{ApplicaStrings.ImportLogs.Replace(' ', '_')}.csv";
                    string path = PathUtils.Combine(MobileWorkspace.PersonalPaths.ReportsFolder, filename);

                    CsvHelper.Configuration.CsvConfiguration csvConfiguration = CsvUtils.GetDefaultConfiguration();

                    // The reports folder is created before writing the CSV.
                    // Directory.CreateDirectory leaves an existing folder as it is.
                    _ = Directory.CreateDirectory(MobileWorkspace.PersonalPaths.ReportsFolder);
                    CsvUtils.ToCsv(this.ConfigurationsListViewModel.ImportDiagnosticContainer.Issues, path, csvConfiguration);

                    // The mail carries the issue log together with the configuration file itself.
                    string[] attachments = new string[] { path, configuration.Path };

                    string name = !string.IsNullOrWhiteSpace(MobileWorkspace.MenuTitle) ? MobileWorkspace.MenuTitle : ApplicaStrings.NamelessDevice;
                    // Uses the OV machine code when the OV OEM ID is valid, and the plain machine
                    // code otherwise.
                    string machineCode = MobileWorkspace.TargetOemInfo.OV_OemID.IsValid() ? MobileWorkspace.TargetOemInfo.OV_MachineCode : MobileWorkspace.TargetOemInfo.MachineCode;
                    string version = MobileWorkspace.Workspace.Info?.Version;
                    // With device name Tablet, machine code M1 and version 2.0, the tail is "
                    // Tablet [M1  v2.0]", with two spaces before v. A null workspace Info leaves a
                    // bare "v".
                    string subject = string.Format(ApplicaStrings.ImportConfigurationErrorEmailSubject, configuration.Name) + " " + name + " [" + machineCode + "  v" + version + "]";

                    MobileWorkspace.SendAttachmentsViaMail(subject, attachments);
                }
                catch
                {
                    DialogService.ShowMessageAsync(new DialogMessageSettings(ApplicaStrings.Error), 2000);
                }
            }, nameof(ExecuteExportLog));
        }


        /// <summary>
        /// Enabled only while the container holds at least one issue. It dereferences
        /// ConfigurationsListViewModel and its container, so both must be set whenever it is
        /// queried.
        /// </summary>
        public bool CanExportLog()
        {
            return this.ConfigurationsListViewModel.ImportDiagnosticContainer.Issues.Count() > 0;
        }

        #endregion Commands

        public void SetConfigurationsListViewModel(ConfigurationsListViewModel configurationsListViewModel)
        {
            this.ConfigurationsListViewModel = configurationsListViewModel;

            // Wraps every issue of the container in its existing order and replaces any previous
            // list.
            this.warnings = new ObservableCollection<WarningAdapter>(this.ConfigurationsListViewModel.ImportDiagnosticContainer.Issues.Select(warning => new WarningAdapter(warning)));
        }
    }
}
