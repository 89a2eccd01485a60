using ObvaVex.Commissioning.Mobile.Resources;
using ObvaVex.Commissioning.Mobile.Services;
using ObvaVex.Commissioning.Mobile.UI.ViewModels;
using ObvaVex.Commissioning.Resources;
using ObvaVex.Commissioning.ViewModels;
using Xamarin.Forms;

namespace ObvaVex.Commissioning.Mobile.UI.Views
{
    /// <summary>
    /// The web display of the device's package, on the background colour that the web display set, if any, with the
    /// save configuration button when the app shows it there.
    /// </summary>
    public class DynamicUIView : ScreenView
    {
        /// <summary>
        /// Class constructor.
        /// </summary>
        public DynamicUIView()
        {
            var web = new WebView();
            web.SetBinding(WebView.SourceProperty, nameof(DynamicUIViewModel.WebContentUrl));
            var save = Button(string.Format(ApplicaStrings.SaveConfiguration, CommissioningStrings.Configuration.ToLower()), nameof(DynamicUIViewModel.CreateConfiguration));
            save.IsVisible = ApplicationConstants.DynamicView_ShowSaveConfigurationButton;
            Show(web, save);
        }

        /// <inheritdoc />
        protected override void OnAppearing()
        {
            base.OnAppearing();
            string color = (IoC.Instance.Resolve<WorkspaceDesignerViewModel>() as MobileWorkspace)?.UIBackgroundColor;
            if (!string.IsNullOrEmpty(color))
                BackgroundColor = Color.FromHex(color);
        }
    }
}
