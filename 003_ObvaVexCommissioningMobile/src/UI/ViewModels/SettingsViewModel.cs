using ObvaVex.Commissioning.Mobile.Resources;
using ObvaVex.Commissioning.Mobile.ViewModels.BaseClasses;

namespace ObvaVex.Commissioning.Mobile.UI.ViewModels
{
    /// <summary>
    /// The app's settings screen.
    /// </summary>
    public class SettingsViewModel : BaseMobileNavigableViewModel
    {
        /// <summary>
        /// Class constructor.
        /// </summary>
        public SettingsViewModel()
        {
            PageTitle = ApplicaStrings.Settings;
        }
    }
}
