/*
 * Builds the connection page in code, deciding its layout once from ApplicationConstants at
 * construction. Unsupported links are left out entirely rather than hidden, so changing a flag
 * later does not affect a page that is already built. The cable link is always added. With remote
 * support on, a bindable layout repeats one button per option from the context's RemotePlants,
 * followed by its connect button.
 */
using ObvaVex.Commissioning.Mobile.Resources;
using ObvaVex.Commissioning.Mobile.UI.ViewModels;
using ObvaVex.Commissioning.Mobile.UI.Models;
using Xamarin.Forms;

namespace ObvaVex.Commissioning.Mobile.UI.Views
{
    /// <summary>
    /// The connection page: a button per local link the app supports, then the remote tab's options (plant,
    /// device) and its connect button.
    /// </summary>
    public class ConnectionView : ContentPage
    {
        /// <summary>
        /// Class constructor.
        /// </summary>
        public ConnectionView()
        {
            // The title follows PageTitle on whatever binding context the page is given.
            SetBinding(TitleProperty, new Binding(nameof(ConnectionViewModel.PageTitle)));
            var layout = new StackLayout();
            // Appends a button bound to the named command, or nothing when the link is
            // unsupported. Because it appends to layout, call order is on-screen order.
            void Link(bool supported, string text, string command)
            {
                if (!supported)
                    return;
                var button = new Button { Text = text };
                button.SetBinding(Button.CommandProperty, new Binding(command));
                layout.Children.Add(button);
            }
            Link(ApplicationConstants.WifiSupport, ApplicaStrings.Wifi, nameof(ConnectionViewModel.ConnectWifi));
            Link(true, ApplicaStrings.Cable, nameof(ConnectionViewModel.ConnectUsb));
            Link(ApplicationConstants.BleSupport, ApplicaStrings.Bluetooth, nameof(ConnectionViewModel.ConnectBluetooth));
            if (ApplicationConstants.RemoteSupport)
            {
                var options = new StackLayout();
                // Each option button binds to its own item (an OptionAdapter), not to the page's
                // view model, because the bindable layout sets each item as the context of its
                // template.
                BindableLayout.SetItemTemplate(options, new DataTemplate(() =>
                {
                    var option = new Button();
                    option.SetBinding(Button.TextProperty, new Binding(nameof(OptionAdapter.Name)));
                    option.SetBinding(Button.CommandProperty, new Binding(nameof(OptionAdapter.TapCommand)));
                    return option;
                }));
                // These paths go through RemotePlants on the page's context, so the options and
                // the connect button resolve against whatever that property holds.
                options.SetBinding(BindableLayout.ItemsSourceProperty, new Binding("RemotePlants.Options"));
                var connect = new Button();
                connect.SetBinding(Button.TextProperty, new Binding("RemotePlants.ButtonText"));
                connect.SetBinding(Button.CommandProperty, new Binding("RemotePlants.Connect"));
                // The options are added before the connect button so that the button sits below
                // them.
                layout.Children.Add(options);
                layout.Children.Add(connect);
            }
            Content = layout;
        }
    }
}
