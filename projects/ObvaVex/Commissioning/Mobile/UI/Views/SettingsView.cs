using ObvaVex.Commissioning.Mobile.Resources;
using ObvaVex.Commissioning.Mobile.UI.ViewModels;
using Xamarin.Forms;

namespace ObvaVex.Commissioning.Mobile.UI.Views
{
    /// <summary>
    /// The settings: the automatic connection, which a tap turns on or off, and when packages are updated by themselves,
    /// chosen among the choices listed.
    /// </summary>
    public class SettingsView : ScreenView
    {
        /// <summary>
        /// Class constructor.
        /// </summary>
        public SettingsView()
        {
            var autoConnect = new Button();
            autoConnect.SetBinding(Xamarin.Forms.Button.TextProperty, nameof(SettingsViewModel.AutoConnect), stringFormat: ApplicaStrings.AutoConnect + ": {0}");
            autoConnect.SetBinding(IsVisibleProperty, nameof(SettingsViewModel.IsAutoConnectVisible));
            autoConnect.Clicked += (sender, e) => ((SettingsViewModel)BindingContext).AutoConnect ^= true;
            var update = new StackLayout { Children = { new Label(), List(nameof(SettingsViewModel.AutoPacketUpdates), nameof(SettingsViewModel.AutoPacketUpdate), ".") } };
            update.Children[0].SetBinding(Label.TextProperty, nameof(SettingsViewModel.AutoPacketUpdate), stringFormat: ApplicaStrings.AutoPacketUpdate + ": {0}");
            update.SetBinding(IsVisibleProperty, nameof(SettingsViewModel.IsAutoPacketUpdateVisible));
            Show(autoConnect, update);
        }
    }
}
