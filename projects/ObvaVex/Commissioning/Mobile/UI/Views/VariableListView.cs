/*
 * Builds the parameter list screen with ScreenView helpers bound to VariableListViewModel. A tap
 * reaches the view model through the list's SelectedParameter binding. The NFC and clone buttons
 * are always created but hidden when their ApplicationConstants flag is off. Those flags are read
 * once, at construction.
 */
using ObvaVex.Commissioning.BusinessModels;
using ObvaVex.Commissioning.Mobile.Resources;
using ObvaVex.Commissioning.Mobile.UI.ViewModels;
using ObvaVex.Commissioning.Resources;

namespace ObvaVex.Commissioning.Mobile.UI.Views
{
    /// <summary>
    /// The parameter list: the parameters with their values and units, a tap editing one, and the list's commands.
    /// </summary>
    public class VariableListView : ScreenView
    {
        /// <summary>
        /// Class constructor.
        /// </summary>
        public VariableListView()
        {
            var read = Button(ApplicaStrings.ApproachNFCToRead, nameof(VariableListViewModel.NFCRead));
            var write = Button(ApplicaStrings.ApproachNFCToWrite, nameof(VariableListViewModel.NFCWrite));
            // Both NFC buttons share the one NFC flag.
            read.IsVisible = write.IsVisible = ApplicationConstants.NfcSupport;
            var clone = Button(ApplicaStrings.Clone, nameof(VariableListViewModel.CloneMachineCommand));
            clone.IsVisible = ApplicationConstants.ConfigurationsSupport;
            // Each row shows the name, description, multistate value and unit symbol. The save
            // caption inserts the lowercased configuration word into the SaveConfiguration format.
            Show(List(nameof(VariableListViewModel.FilteredParameters), nameof(VariableListViewModel.SelectedParameter), nameof(Parameter.Name), nameof(Parameter.Description), nameof(Parameter.MultistateValue), nameof(Parameter.UoMSymbol)),
                Button(ApplicaStrings.Export, nameof(VariableListViewModel.ExportParameters)),
                Button(string.Format(ApplicaStrings.SaveConfiguration, CommissioningStrings.Configuration.ToLower()), nameof(VariableListViewModel.CreateConfiguration)),
                Button(ApplicaStrings.Alarms, nameof(VariableListViewModel.GoToAlarms)),
                clone,
                Button(ApplicaStrings.Filter, nameof(VariableListViewModel.OpenFiltersPage), nameof(VariableListViewModel.ShowFilterButton)),
                read, write);
        }
    }
}
