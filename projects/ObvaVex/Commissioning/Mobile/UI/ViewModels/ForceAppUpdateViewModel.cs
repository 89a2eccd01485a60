using ObvaVex.Commissioning.Mobile.Resources;
using ObvaVex.Commissioning.Mobile.ViewModels.BaseClasses;

namespace ObvaVex.Commissioning.Mobile.UI.ViewModels
{
    /// <summary>
    /// The screen that blocks the app until it is updated to the minimum version.
    /// </summary>
    public class ForceAppUpdateViewModel : BaseMobileNavigableViewModel
    {
        /// <summary>
        /// Class constructor.
        /// </summary>
        public ForceAppUpdateViewModel()
        {
            PageTitle = ApplicaStrings.UpdateAvailable;
        }
    }
}
