using ObvaVex.Mobile.ViewModels.BaseClasses;
using Xamarin.Forms;

namespace ObvaVex.Mobile.Views
{
    /// <summary>
    /// The plain page that shows a view model with no page of its own: bound to it, titled by it.
    /// </summary>
    public class ViewModelPage : ContentPage
    {
        /// <summary>
        /// Class constructor.
        /// </summary>
        public ViewModelPage(object viewModel)
        {
            BindingContext = viewModel;
            SetBinding(TitleProperty, new Binding(viewModel is BaseNavigableViewModel ? nameof(BaseNavigableViewModel.PageTitle) : "Title"));
        }
    }
}
