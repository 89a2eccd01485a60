using System;
using ObvaVex.Mobile.ViewModels.BaseClasses;
using Xamarin.Forms;

namespace ObvaVex.Commissioning.Mobile.UI.Views
{
    /// <summary>
    /// The page of a screen: titled by its view model, with its controls in a column, made of the parts below.
    /// </summary>
    public abstract class ScreenView : ContentPage
    {
        /// <summary>
        /// Class constructor.
        /// </summary>
        protected ScreenView()
        {
            SetBinding(TitleProperty, new Binding(nameof(BaseNavigableViewModel.PageTitle)));
        }

        /// <summary>
        /// Shows controls in a column.
        /// </summary>
        protected void Show(params View[] controls)
        {
            var layout = new StackLayout();
            foreach (var control in controls)
                layout.Children.Add(control);
            Content = layout;
        }

        /// <summary>
        /// Creates a button that runs a command of the view model, shown while a property of it is true, if one is given.
        /// </summary>
        protected static Button Button(string text, string command, string isVisible = null)
        {
            var button = new Button { Text = text };
            button.SetBinding(Xamarin.Forms.Button.CommandProperty, command);
            if (isVisible != null)
                button.SetBinding(IsVisibleProperty, isVisible);
            return button;
        }

        /// <summary>
        /// Creates a label that shows a property of the view model, while another is true, if one is given.
        /// </summary>
        protected static Label Text(string path, string isVisible = null)
        {
            var label = new Label();
            label.SetBinding(Label.TextProperty, path);
            if (isVisible != null)
                label.SetBinding(IsVisibleProperty, isVisible);
            return label;
        }

        /// <summary>
        /// Creates a list of the view model's items, each shown by the texts of its properties; the item tapped is the
        /// view model's selected one, if a property is given for it.
        /// </summary>
        protected static CollectionView List(string items, string selected, params string[] texts)
        {
            var list = new CollectionView
            {
                SelectionMode = SelectionMode.Single,
                ItemTemplate = new DataTemplate(() =>
                {
                    var item = new StackLayout { Orientation = StackOrientation.Horizontal };
                    foreach (var text in texts)
                        item.Children.Add(Text(text));
                    return item;
                }),
            };
            list.SetBinding(ItemsView.ItemsSourceProperty, items);
            if (selected != null)
                list.SetBinding(SelectableItemsView.SelectedItemProperty, selected, BindingMode.TwoWay);
            return list;
        }

        /// <summary>
        /// Makes a tap on an item of a list run an action with the view model and the item; the item does not stay
        /// selected, so that it can be tapped again.
        /// </summary>
        protected static CollectionView OnTap<TViewModel, TItem>(CollectionView list, Action<TViewModel, TItem> tap)
        {
            list.SelectionChanged += (sender, e) =>
            {
                if (list.SelectedItem is TItem item)
                {
                    list.SelectedItem = null;
                    tap((TViewModel)list.BindingContext, item);
                }
            };
            return list;
        }
    }
}
