using System;
using System.Collections.Generic;
using ObvaVex.Components.Services;
using Xamarin.Forms;

namespace ObvaVex.Commissioning.Mobile.UI.Views
{
    /// <summary>
    /// The page of a dialog: its title and message, then the controls and the buttons that answer it,
    /// built once the page is bound to its view model.
    /// </summary>
    public abstract class DialogView<TViewModel> : ContentPage where TViewModel : class
    {
        /// <inheritdoc />
        protected override void OnBindingContextChanged()
        {
            base.OnBindingContextChanged();
            if (BindingContext is not TViewModel viewModel)
                return;
            SetBinding(TitleProperty, new Binding("Title"));
            var message = new Label();
            message.SetBinding(Label.TextProperty, new Binding("Message"));
            var layout = new StackLayout { Children = { message } };
            AddControls(viewModel, layout.Children);
            Content = layout;
        }

        /// <summary>
        /// Adds the dialog's controls and buttons below its message.
        /// </summary>
        protected abstract void AddControls(TViewModel viewModel, IList<View> children);

        /// <summary>
        /// Creates a button that answers the dialog.
        /// </summary>
        protected static Button Answer(string text, Action answer)
        {
            var button = new Button { Text = text };
            button.Clicked += (sender, e) => answer();
            return button;
        }

        /// <summary>
        /// Adds an entry per input, bound to its value.
        /// </summary>
        protected static void AddEntries(IEnumerable<EntryInputData> values, IList<View> children)
        {
            foreach (var data in values)
            {
                var entry = new Entry { BindingContext = data, Placeholder = data.Placeholder, IsPassword = data.InputType == DialogInputType.Password };
                entry.SetBinding(Entry.TextProperty, nameof(EntryInputData.DefaultValue));
                children.Add(entry);
            }
        }
    }
}
