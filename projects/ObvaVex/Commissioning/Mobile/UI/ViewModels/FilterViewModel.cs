using ObvaVex.Commissioning.Mobile.ViewModels.BaseClasses;

namespace ObvaVex.Commissioning.Mobile.UI.ViewModels
{
    /// <summary>
    /// The screen that picks the tags the parameter list is filtered by.
    /// </summary>
    public class FilterViewModel : BaseMobileNavigableViewModel
    {
    }
}
