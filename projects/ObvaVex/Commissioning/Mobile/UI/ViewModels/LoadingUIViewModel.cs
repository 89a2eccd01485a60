/*
 * Navigable view model with no members of its own beyond its base class.
 */
using ObvaVex.Commissioning.Mobile.ViewModels.BaseClasses;

namespace ObvaVex.Commissioning.Mobile.UI.ViewModels
{
    public class LoadingUIViewModel : BaseMobileNavigableViewModel
    {
        public LoadingUIViewModel() : base() { }
    }
}
