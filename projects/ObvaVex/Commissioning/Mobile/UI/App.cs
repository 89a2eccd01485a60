using System.Linq;
using ObvaVex.Commissioning.Mobile.Services;
using ObvaVex.Commissioning.Mobile.UI.ViewModels;
using ObvaVex.Commissioning.Mobile.UI.Views;
using ObvaVex.Commissioning.ViewModels;
using Xamarin.Forms;

namespace ObvaVex.Commissioning.Mobile.UI
{
    /// <summary>
    /// The commissioning app: the side menu, with the screens in its detail, starting on the home screen.
    /// </summary>
    public class App : Application
    {
        /// <summary>
        /// Class constructor: builds the side menu and opens the home screen (the landing screen on start), after the first
        /// setup until the user accepts its disclaimer.
        /// </summary>
        public App()
        {
            foreach ((string key, string hex) in new[] { ("TextColor", "#212121"), ("PrimaryBackgroundColor", "#FFFFFF"), ("SecondaryBackgroundColor", "#F2F2F2"), ("PrimaryLineColor", "#808080"), ("SecondaryLineColor", "#C8C8C8") })
                Resources["Export_" + key] = Color.FromHex(hex);
            MasterPageViewModel = IoC.Instance.Resolve<MasterPageViewModel>();
            MainPage = new FlyoutPage
            {
                Flyout = new MasterPageView(MasterPageViewModel),
                Detail = new NavigationPage(new ContentPage()),
            };
            if (IoC.Instance.Resolve<WorkspaceDesignerViewModel>() is MobileWorkspace workspace)
            {
                workspace.PropertyChanged += (sender, e) =>
                {
                    if (e.PropertyName == nameof(MobileWorkspace.FirstMonitoringCompleted))
                        Device.BeginInvokeOnMainThread(() => LeaveLoading(workspace));
                };
                PageAppearing += (sender, page) => LeaveLoading(workspace);
            }
            (SetupViewModel.IsNeeded ? MasterPageViewModel.SetupViewModelFactory() : MasterPageViewModel.HomeViewModelFactory())?.Appear();
        }

        /// <summary>
        /// Gets the view model of the side menu.
        /// </summary>
        public MasterPageViewModel MasterPageViewModel { get; }

        /// <summary>
        /// Opens the home screen again when the first monitoring pass has completed while the loading screen shows, so it
        /// gives way to the dynamic one.
        /// </summary>
        private void LeaveLoading(MobileWorkspace workspace)
        {
            var loading = (MainPage as FlyoutPage)?.Detail?.Navigation.NavigationStack.LastOrDefault()?.BindingContext as LoadingUIViewModel;
            if (!workspace.FirstMonitoringCompleted || loading == null || loading == leftLoading)
                return;
            leftLoading = loading;
            MasterPageViewModel.HomeViewModelFactory()?.Appear();
        }

        private LoadingUIViewModel leftLoading;
    }
}
