using System.Windows.Input;
using ObvaVex.Commissioning.Mobile.Resources;
using ObvaVex.Commissioning.Mobile.ViewModels.BaseClasses;

namespace ObvaVex.Commissioning.Mobile.UI.ViewModels
{
    /// <summary>
    /// The device's data logs, as charts of their series; it can show full screen.
    /// </summary>
    public class LogManagementViewModel : BaseMobileNavigableViewModel
    {
        private bool isFirstLoad = true;
        private bool isFullScreenOut = true;
        private bool isFullscreen;

        /// <summary>
        /// Class constructor.
        /// </summary>
        public LogManagementViewModel()
        {
            PageTitle = ApplicaStrings.LogFeatureUnitData;
        }

        /// <summary>Gets or sets the names of the series shown; null for all.</summary>
        public string[] PresetFilter { get; set; }

        /// <summary>Gets or sets whether the logs are still to be loaded the first time the screen shows.</summary>
        public bool IsFirstLoad { get => isFirstLoad; set => SetProperty(ref isFirstLoad, value); }

        /// <summary>Gets or sets whether the way out of full screen is hidden.</summary>
        public bool IsFullScreenOut { get => isFullScreenOut; set => SetProperty(ref isFullScreenOut, value); }

        /// <summary>Gets whether the charts show full screen.</summary>
        public bool IsFullscreen { get => isFullscreen; private set => SetProperty(ref isFullscreen, value); }

        /// <summary>Gets or sets the command that leaves full screen.</summary>
        public ICommand CmdExecuteFullscreenOut { get; set; }

        /// <summary>
        /// Shows the charts full screen.
        /// </summary>
        public void ExecuteFullscreen()
        {
            IsFullscreen = true;
            ShowInChildPage = false;
            Appear();
        }

        /// <summary>
        /// Loads the logs kept for the connected device, filtered by <see cref="PresetFilter"/>.
        /// </summary>
        /// <param name="parameter">Not used.</param>
        public void InitializeData(object parameter)
        {
            IsFirstLoad = false;
        }

        /// <summary>
        /// Leaves full screen and goes back home.
        /// </summary>
        public void FullscreenOutBack()
        {
            IsFullscreen = false;
            MasterPageViewModel.HomeViewModelFactory()?.Appear();
        }
    }
}
