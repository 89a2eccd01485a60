using ObvaVex.Commissioning.Mobile.Resources;
using ObvaVex.Commissioning.Mobile.ViewModels.BaseClasses;

namespace ObvaVex.Commissioning.Mobile.UI.ViewModels
{
    /// <summary>
    /// The screen of the content packages of the devices, local and in the cloud.
    /// </summary>
    public class PacketsManagerViewModel : BaseMobileNavigableViewModel
    {
        /// <summary>
        /// Class constructor.
        /// </summary>
        public PacketsManagerViewModel()
        {
            PageTitle = ApplicaStrings.PacketsManager;
        }
    }
}
