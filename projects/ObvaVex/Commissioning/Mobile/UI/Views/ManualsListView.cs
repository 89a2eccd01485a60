using ObvaVex.Commissioning.Mobile.UI.ViewModels;

namespace ObvaVex.Commissioning.Mobile.UI.Views
{
    /// <summary>
    /// The manuals of the device's package; a tap opens one.
    /// </summary>
    public class ManualsListView : ScreenView
    {
        /// <summary>
        /// Class constructor.
        /// </summary>
        public ManualsListView()
        {
            Show(OnTap<ManualsListViewModel, ManualsListViewModel.ManualAdapter>(List(nameof(ManualsListViewModel.Manuals), null, nameof(ManualsListViewModel.ManualAdapter.Name)), (manuals, manual) => ManualsListViewModel.ExecuteOpenPDF(manual)));
        }
    }
}
