using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows.Input;
using ObvaVex.Commissioning.BusinessModels;
using ObvaVex.Commissioning.DataModels;
using ObvaVex.Commissioning.Mobile.Resources;
using ObvaVex.Commissioning.Mobile.Utils;
using ObvaVex.Commissioning.Mobile.ViewModels.BaseClasses;
using ObvaVex.Components.Commands;

namespace ObvaVex.Commissioning.Mobile.UI.ViewModels
{
    /// <summary>
    /// The saved configurations of the device; importing one writes its values, and the values that could
    /// not be written are listed as warnings.
    /// </summary>
    public class ConfigurationsListViewModel : BaseMobileNavigableViewModel
    {
        #region Constructors

        /// <summary>
        /// Class constructor.
        /// </summary>
        public ConfigurationsListViewModel()
        {
            PageTitle = ApplicaStrings.Configurations;
            Import = new DelegateCommand<ConfigurationListView_ElementAdapter>(ImportConfiguration);
        }

        #endregion
        #region Properties

        /// <summary>
        /// Gets the saved configurations.
        /// </summary>
        public List<ConfigurationListView_ElementAdapter> Configurations => Directory.Exists(MobileWorkspace.ConfigurationsFolder)
            ? Directory.GetFiles(MobileWorkspace.ConfigurationsFolder).Select(f => new ConfigurationListView_ElementAdapter(f)).ToList()
            : new List<ConfigurationListView_ElementAdapter>();

        /// <summary>
        /// Gets the command that imports a configuration.
        /// </summary>
        public ICommand Import { get; }

        /// <summary>
        /// Gets or sets the warnings of the last import.
        /// </summary>
        public ImportDiagnosticContainer ImportDiagnosticContainer { get; set; }

        /// <summary>
        /// Gets the configuration the warnings are about.
        /// </summary>
        public ConfigurationListView_ElementAdapter ConfigurationAdapterWithDiagnostic { get; private set; }

        #endregion
        #region Methods

        /// <summary>
        /// Writes a configuration's values to the workspace and shows the warnings of those that could not be written.
        /// </summary>
        public void ImportConfiguration(ConfigurationListView_ElementAdapter configuration)
        {
            var issues = new List<Diagnostic>();
            try
            {
                foreach (var value in SecuredData<ConfigurationData>.Load(configuration.Path).Parameters)
                {
                    var parameter = MobileWorkspace.ActiveProfile.Parameters.FirstOrDefault(p => p.Name == value.Name);
                    if (parameter == null || parameter.ReadOnly)
                        issues.Add(new Diagnostic { Description = $"{value.Name}: {ApplicaStrings.Error}" });
                    else if (!ParametersHelpers.IsValidValueForVariable(parameter, value.Value, false, out string error))
                        issues.Add(new Diagnostic { Description = $"{value.Name}: {error}" });
                    else
                        parameter.Value = value.Value;
                }
            }
            catch (Exception ex) when (ex is IOException || ex is InvalidDataException || ex is InvalidOperationException)
            {
                issues.Add(new Diagnostic { Description = ex.Message });
            }

            if (issues.Count == 0)
                return;
            ImportDiagnosticContainer = new ImportDiagnosticContainer { Issues = issues };
            ConfigurationAdapterWithDiagnostic = configuration;
            var warnings = IoC.Instance.Resolve<WarningsListViewModel>();
            warnings.SetConfigurationsListViewModel(this);
            warnings.Appear();
        }

        #endregion
    }

    /// <summary>
    /// A saved configuration file.
    /// </summary>
    public class ConfigurationListView_ElementAdapter
    {
        /// <summary>
        /// Class constructor.
        /// </summary>
        public ConfigurationListView_ElementAdapter(string path)
        {
            Path = path;
            Name = System.IO.Path.GetFileNameWithoutExtension(path);
        }

        /// <summary>
        /// Gets the configuration's name.
        /// </summary>
        public string Name { get; }

        /// <summary>
        /// Gets the file's path.
        /// </summary>
        public string Path { get; }
    }

    /// <summary>
    /// The warnings of a configuration import.
    /// </summary>
    public class ImportDiagnosticContainer
    {
        /// <summary>
        /// Gets or sets the warnings.
        /// </summary>
        public IEnumerable<Diagnostic> Issues { get; set; }
    }
}
