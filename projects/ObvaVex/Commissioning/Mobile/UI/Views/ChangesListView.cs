using ObvaVex.Commissioning.BusinessModels;
using ObvaVex.Commissioning.Mobile.UI.ViewModels;

namespace ObvaVex.Commissioning.Mobile.UI.Views
{
    /// <summary>
    /// The values of the configuration to write.
    /// </summary>
    public class ChangesListView : ScreenView
    {
        /// <summary>
        /// Class constructor.
        /// </summary>
        public ChangesListView()
        {
            Show(List($"{nameof(ChangesListViewModel.CurrentConfiguration)}.{nameof(Configuration.Parameters)}", null, nameof(Parameter.Name), nameof(Parameter.Value)));
        }
    }
}
