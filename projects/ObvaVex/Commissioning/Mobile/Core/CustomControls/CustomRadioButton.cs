/*
 * Extends the Xamarin.Forms radio button with two bindable properties, a command and a brush, so
 * that XAML bindings can set them. Each public property is a thin wrapper that reads and writes
 * its value through GetValue and SetValue on its registered BindableProperty.
 */
using System.Windows.Input;
using Xamarin.Forms;

namespace ObvaVex.Commissioning.Mobile.Core.CustomControls
{
    public class CustomRadioButton : RadioButton
    {
        /// <summary>
        /// Bind a command like this: {Binding TapCommand}.
        /// </summary>
        public static readonly BindableProperty CommandProperty = BindableProperty.Create("Command", typeof(ICommand), typeof(CustomRadioButton), null);

        /// <summary>
        /// No default value is passed, so the brush stays null until code or a binding sets it.
        /// </summary>
        public static readonly BindableProperty ButtonColorProperty = BindableProperty.Create("ButtonColor", typeof(Brush), typeof(CustomRadioButton));

        public ICommand Command
        {
            get { return (ICommand)GetValue(CommandProperty); }
            set { SetValue(CommandProperty, value); }
        }

        public Brush ButtonColor
        {
            // The brush is stored as it is given, from code or a binding.
            get => (Brush)GetValue(ButtonColorProperty);
            set => SetValue(ButtonColorProperty, value);
        }

        private static void OnCommandPropertyChanged(BindableObject bindable, object oldValue, object newValue)
        {
            var button = bindable as CustomRadioButton;
            if (button != null)
            {
                button.Command = (ICommand)newValue;
            }
        }
    }
}
