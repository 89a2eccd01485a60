using ObvaVex.Commissioning.Mobile.Resources;
using ObvaVex.Commissioning.Mobile.UI.ViewModels;
using Xamarin.Forms;

namespace ObvaVex.Commissioning.Mobile.UI.Views
{
    /// <summary>
    /// The first setup page: the disclaimer and the button that accepts it.
    /// </summary>
    public class SetupView : ContentPage
    {
        /// <summary>
        /// Class constructor.
        /// </summary>
        public SetupView()
        {
            SetBinding(TitleProperty, new Binding(nameof(SetupViewModel.PageTitle)));
            var text = new Label();
            text.SetBinding(Label.TextProperty, new Binding(nameof(SetupViewModel.Text)));
            var accept = new Button { Text = ApplicaStrings.Accept };
            accept.SetBinding(Button.CommandProperty, new Binding(nameof(SetupViewModel.Accept)));
            Content = new StackLayout { Children = { text, accept } };
        }
    }
}
