using ObvaVex.Commissioning.Mobile.ViewModels.BaseClasses;

namespace ObvaVex.Commissioning.Mobile.UI.ViewModels
{
    /// <summary>
    /// The screen that clones the connected machine's configuration onto another.
    /// </summary>
    public class CloneViewModel : BaseMobileNavigableViewModel
    {
    }
}
