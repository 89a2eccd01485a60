using ObvaVex.Commissioning.Mobile.UI.ViewModels;

namespace ObvaVex.Commissioning.Mobile.UI.Views
{
    /// <summary>
    /// The saved configurations; a tap imports one.
    /// </summary>
    public class ConfigurationsListView : ScreenView
    {
        /// <summary>
        /// Class constructor.
        /// </summary>
        public ConfigurationsListView()
        {
            Show(OnTap<ConfigurationsListViewModel, ConfigurationListView_ElementAdapter>(List(nameof(ConfigurationsListViewModel.Configurations), null, nameof(ConfigurationListView_ElementAdapter.Name)), (configurations, configuration) => configurations.Import.Execute(configuration)));
        }
    }
}
