using ObvaVex.Commissioning.Mobile.UI.ViewModels;
using ObvaVex.Components.Services;
using Xamarin.Forms;

namespace ObvaVex.Commissioning.Mobile.UI.Views
{
    /// <summary>
    /// The landing page: when it shows, the landing screen runs its start-up work; the page is busy
    /// while it connects to the last device.
    /// </summary>
    public class LandingView : ContentPage
    {
        /// <inheritdoc />
        protected override void OnAppearing()
        {
            base.OnAppearing();
            _ = (BindingContext as LandingViewModel)?.OnAppearing(() => IoC.Instance.Resolve<IDispatcherService>().ExecuteOnUiThread(() => IsBusy = true));
        }
    }
}
