using ObvaVex.Mobile.ViewModels.BaseClasses;
using Xamarin.Forms;

namespace ObvaVex.Mobile.Views
{
    /// <summary>
    /// The plain page that shows a view model with no page of its own: bound to it, titled by it; a dialog's with its message.
    /// </summary>
    public class ViewModelPage : ContentPage
    {
        /// <summary>
        /// Class constructor.
        /// </summary>
        public ViewModelPage(object viewModel)
        {
            BindingContext = viewModel;
            if (viewModel is BaseNavigableViewModel)
            {
                SetBinding(TitleProperty, new Binding(nameof(BaseNavigableViewModel.PageTitle)));
                return;
            }
            SetBinding(TitleProperty, new Binding("Title"));
            var message = new Label();
            message.SetBinding(Label.TextProperty, "Message");
            Content = message;
        }
    }
}
