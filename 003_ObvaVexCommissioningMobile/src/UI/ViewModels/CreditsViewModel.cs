using ObvaVex.Commissioning.Mobile.ViewModels.BaseClasses;
using ObvaVex.Components;

namespace ObvaVex.Commissioning.Mobile.UI.ViewModels
{
    /// <summary>
    /// The credits of the app: the libraries it is built with.
    /// </summary>
    public class CreditsViewModel : BaseMobileNavigableViewModel
    {
        /// <summary>
        /// Class constructor.
        /// </summary>
        public CreditsViewModel()
        {
            PageTitle = ComponentsStrings.Credits;
        }
    }
}
