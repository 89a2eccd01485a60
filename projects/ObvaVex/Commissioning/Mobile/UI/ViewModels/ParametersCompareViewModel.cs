using System.Collections.Generic;
using System.Linq;
using ObvaVex.Commissioning.BusinessModels;
using ObvaVex.Commissioning.Mobile.ViewModels.BaseClasses;

namespace ObvaVex.Commissioning.Mobile.UI.ViewModels
{
    /// <summary>
    /// Compares a configuration's values with the workspace's.
    /// </summary>
    public class ParametersCompareViewModel : BaseMobileNavigableViewModel
    {
        #region Properties

        /// <summary>
        /// Gets or sets the configuration compared.
        /// </summary>
        public Configuration CurrentConfiguration { get; set; }

        /// <summary>
        /// Gets the parameters compared.
        /// </summary>
        public List<ChangeAdapter> Changes { get; private set; }

        #endregion
        #region Methods

        /// <summary>
        /// Compares the configuration with the workspace.
        /// </summary>
        /// <param name="includeUnchanged">True to list the parameters whose value is the same too.</param>
        public void UpdateChanges(bool includeUnchanged)
        {
            Changes = CurrentConfiguration?.Parameters
                .Select(p => new ChangeAdapter(p, MobileWorkspace.Workspace.Parameters.FirstOrDefault(w => w.Name == p.Name)?.Value))
                .Where(c => includeUnchanged || c.CurrentValue != c.NewValue)
                .ToList();
            OnPropertyChanged(nameof(Changes));
        }

        #endregion

        /// <summary>
        /// A parameter of the configuration with the workspace's value.
        /// </summary>
        public class ChangeAdapter
        {
            /// <summary>
            /// Class constructor.
            /// </summary>
            public ChangeAdapter(Parameter parameter, string currentValue)
            {
                Name = parameter.Name;
                Description = parameter.Description;
                NewValue = parameter.Value;
                CurrentValue = currentValue;
            }

            /// <summary>
            /// Gets the parameter's name.
            /// </summary>
            public string Name { get; }

            /// <summary>
            /// Gets the parameter's description.
            /// </summary>
            public string Description { get; }

            /// <summary>
            /// Gets the workspace's value.
            /// </summary>
            public string CurrentValue { get; }

            /// <summary>
            /// Gets the configuration's value.
            /// </summary>
            public string NewValue { get; }
        }
    }
}
