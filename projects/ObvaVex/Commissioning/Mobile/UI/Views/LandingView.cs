using ObvaVex.Commissioning.Mobile.Resources;
using ObvaVex.Commissioning.Mobile.UI.ViewModels;
using ObvaVex.Components.Services;
using Xamarin.Forms;

namespace ObvaVex.Commissioning.Mobile.UI.Views
{
    /// <summary>
    /// The landing page, showing what the app is doing: when it shows, the landing screen runs its start-up work; the page is busy
    /// while it connects to the last device, which its Cancel button stops.
    /// </summary>
    public class LandingView : ContentPage
    {
        /// <summary>
        /// Class constructor: the page is titled by the landing screen's text.
        /// </summary>
        public LandingView()
        {
            SetBinding(TitleProperty, new Binding(nameof(LandingViewModel.Text)));
            var cancel = new Button { Text = RendarelStrings.Cancel };
            cancel.SetBinding(Button.CommandProperty, nameof(LandingViewModel.Cancel));
            cancel.SetBinding(IsVisibleProperty, nameof(LandingViewModel.IsCancelVisible));
            Content = cancel;
        }

        /// <inheritdoc />
        protected override void OnAppearing()
        {
            base.OnAppearing();
            _ = (BindingContext as LandingViewModel)?.OnAppearing(() => IoC.Instance.Resolve<IDispatcherService>().ExecuteOnUiThread(() => IsBusy = true));
        }
    }
}
