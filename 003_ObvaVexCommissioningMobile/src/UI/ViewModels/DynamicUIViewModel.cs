using ObvaVex.Commissioning.Mobile.Resources;
using ObvaVex.Commissioning.Mobile.ViewModels.BaseClasses;

namespace ObvaVex.Commissioning.Mobile.UI.ViewModels
{
    /// <summary>
    /// The device's web display, served by the local web server from the workspace's package.
    /// </summary>
    public class DynamicUIViewModel : WebContentViewModel
    {
        /// <summary>
        /// Class constructor.
        /// </summary>
        public DynamicUIViewModel()
        {
            PageTitle = ApplicaStrings.ConfigurationWizard;
        }
    }
}
