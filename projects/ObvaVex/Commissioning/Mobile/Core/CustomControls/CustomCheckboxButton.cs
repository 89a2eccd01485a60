using System.Windows.Input;
using Xamarin.Forms;

namespace ObvaVex.Commissioning.Mobile.Core.CustomControls
{
    /// <summary>
    /// A button that supports MVVM-clicks-commands and shows a checked state.
    /// </summary>
    public class CustomCheckboxButton : CheckBox
    {
        /// <summary>
        /// Bind a command like this: {Binding TapCommand}.
        /// </summary>
        public static readonly BindableProperty CommandProperty = BindableProperty.Create("Command", typeof(ICommand), typeof(CustomCheckboxButton), null);

        public ICommand Command
        {
            get { return (ICommand)GetValue(CommandProperty); }
            set { SetValue(CommandProperty, value); }
        }

        /// <summary>
        /// Runs after the new value is stored. Writing it back sets an equal value, so
        /// Xamarin.Forms raises no further change and the callback does not recurse.
        /// </summary>
        private static void OnCommandPropertyChanged(BindableObject bindable, object oldValue, object newValue)
        {
            // "as" yields null for other types, so those are ignored. newValue is null when the
            // command is cleared.
            var button = bindable as CustomCheckboxButton;
            if (button != null)
            {
                button.Command = (ICommand)newValue;
            }
        }
    }
}
