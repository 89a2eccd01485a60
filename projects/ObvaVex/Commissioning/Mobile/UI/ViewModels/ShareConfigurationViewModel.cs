using ObvaVex.Commissioning.Mobile.Resources;
using ObvaVex.Commissioning.Mobile.ViewModels.BaseClasses;

namespace ObvaVex.Commissioning.Mobile.UI.ViewModels
{
    /// <summary>
    /// The screen that shares a configuration with another phone.
    /// </summary>
    public class ShareConfigurationViewModel : BaseMobileNavigableViewModel
    {
        /// <summary>
        /// Class constructor.
        /// </summary>
        public ShareConfigurationViewModel()
        {
            PageTitle = ApplicaStrings.Share;
        }
    }
}
