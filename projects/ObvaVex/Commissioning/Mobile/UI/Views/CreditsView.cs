using ObvaVex.Commissioning.Mobile.UI.ViewModels;

namespace ObvaVex.Commissioning.Mobile.UI.Views
{
    /// <summary>
    /// The libraries of the app, with their versions.
    /// </summary>
    public class CreditsView : ScreenView
    {
        /// <summary>
        /// Class constructor.
        /// </summary>
        public CreditsView()
        {
            Show(List(nameof(CreditsViewModel.Libraries), null, "."));
        }
    }
}
