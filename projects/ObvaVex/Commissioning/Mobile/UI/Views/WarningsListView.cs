using ObvaVex.Commissioning.Mobile.Resources;
using ObvaVex.Commissioning.Mobile.UI.ViewModels;

namespace ObvaVex.Commissioning.Mobile.UI.Views
{
    /// <summary>
    /// The warnings of an import (a tap running a warning's action), the export of their log and their clearing.
    /// </summary>
    public class WarningsListView : ScreenView
    {
        /// <summary>
        /// Class constructor.
        /// </summary>
        public WarningsListView()
        {
            Show(OnTap<WarningsListViewModel, WarningsListViewModel.WarningAdapter>(List(nameof(WarningsListViewModel.Warnings), null, nameof(WarningsListViewModel.WarningAdapter.Description)), (warnings, warning) => warning.Action?.Execute(warning)),
                Button(ApplicaStrings.Export, nameof(WarningsListViewModel.ExportLog)),
                Button(ApplicaStrings.Clear, nameof(WarningsListViewModel.Clear)));
        }
    }
}
