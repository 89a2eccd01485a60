using ObvaVex.Commissioning.Mobile.UI.ViewModels;
using Xamarin.Forms;

namespace ObvaVex.Commissioning.Mobile.UI.Views
{
    /// <summary>
    /// The side menu: its title (the app's name until a device gives one) and subtitle, and its entries; tapping one opens its screen.
    /// </summary>
    public class MasterPageView : ContentPage
    {
        /// <summary>
        /// Class constructor.
        /// </summary>
        public MasterPageView(MasterPageViewModel viewModel)
        {
            BindingContext = viewModel;
            // Xamarin.Forms wants a title on the side menu: the app's name until a device gives one.
            void ShowTitle() => Title = string.IsNullOrEmpty(viewModel.Title) ? ApplicationConstants.AppName : viewModel.Title;
            ShowTitle();
            viewModel.PropertyChanged += (sender, e) => { if (e.PropertyName == nameof(MasterPageViewModel.Title)) ShowTitle(); };
            var subtitle = new Label();
            subtitle.SetBinding(Label.TextProperty, new Binding(nameof(MasterPageViewModel.Subtitle)));
            var items = new ListView { ItemTemplate = new DataTemplate(typeof(TextCell)) };
            items.ItemTemplate.SetBinding(TextCell.TextProperty, nameof(ViewModels.DataModel.MasterPageItem.Title));
            items.SetBinding(ListView.ItemsSourceProperty, new Binding(nameof(MasterPageViewModel.MasterPageItems)));
            items.ItemTapped += (sender, e) => viewModel.SelectedPageItem(e.Item as ViewModels.DataModel.MasterPageItem);
            Content = new StackLayout { Children = { subtitle, items } };
        }
    }
}
