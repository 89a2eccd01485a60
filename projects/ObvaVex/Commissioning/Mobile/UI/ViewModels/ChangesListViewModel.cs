using ObvaVex.Commissioning.BusinessModels;
using ObvaVex.Commissioning.Mobile.ViewModels.BaseClasses;

namespace ObvaVex.Commissioning.Mobile.UI.ViewModels
{
    /// <summary>
    /// The list of the changed parameters about to be written to the device.
    /// </summary>
    public class ChangesListViewModel : BaseMobileNavigableViewModel
    {
        private Configuration currentConfiguration;

        /// <summary>
        /// Gets or sets the configuration whose changes are listed; null for the device's own.
        /// </summary>
        public Configuration CurrentConfiguration { get => currentConfiguration; set => SetProperty(ref currentConfiguration, value); }
    }
}
