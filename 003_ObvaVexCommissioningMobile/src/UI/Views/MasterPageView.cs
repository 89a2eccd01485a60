using ObvaVex.Commissioning.Mobile.UI.ViewModels;
using Xamarin.Forms;

namespace ObvaVex.Commissioning.Mobile.UI.Views
{
    /// <summary>
    /// The side menu: its title and subtitle, and its entries; tapping one opens its screen.
    /// </summary>
    public class MasterPageView : ContentPage
    {
        /// <summary>
        /// Class constructor.
        /// </summary>
        public MasterPageView(MasterPageViewModel viewModel)
        {
            BindingContext = viewModel;
            SetBinding(TitleProperty, new Binding(nameof(MasterPageViewModel.Title)));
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
