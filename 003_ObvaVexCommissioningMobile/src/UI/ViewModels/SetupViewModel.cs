using ObvaVex.Commissioning.Mobile.ViewModels.BaseClasses;

namespace ObvaVex.Commissioning.Mobile.UI.ViewModels
{
    /// <summary>
    /// The first setup screen, shown once the app is installed.
    /// </summary>
    public class SetupViewModel : BaseMobileNavigableViewModel
    {
    }
}
