using System.Linq;
using ObvaVex.Commissioning.DataModels;
using ObvaVex.Commissioning.Mobile.UI.ViewModels;
using Xamarin.Forms;

namespace ObvaVex.Commissioning.Mobile.UI.Views
{
    /// <summary>
    /// The wizard page: its texts, parameters and buttons, or a compare page's changes. Tapping a parameter or a
    /// button runs its actions (a parameter's value set, another page opened), then the page shows again.
    /// </summary>
    public class WizardView : ContentPage
    {
        /// <summary>
        /// Class constructor.
        /// </summary>
        public WizardView()
        {
            SetBinding(TitleProperty, new Binding(nameof(WizardViewModel.PageTitle)));
        }

        /// <inheritdoc />
        protected override void OnBindingContextChanged()
        {
            base.OnBindingContextChanged();
            if (!(BindingContext is WizardViewModel wizard))
                return;
            var layout = new StackLayout();
            foreach (var element in wizard.Elements.Concat(wizard.Buttons))
            {
                var actions = element.Element.Actions;
                if (actions != null)
                    layout.Children.Add(new Button { Text = element.ParameterName + element.Text, Command = new Command(() => Run(wizard, actions)) });
                layout.Children.Add(new Label { Text = $"{element.Title} {element.Subtitle} {element.ParameterValue}".Trim() });
            }
            foreach (var change in wizard.CompareElements ?? Enumerable.Empty<ParametersCompareViewModel.ChangeAdapter>())
                layout.Children.Add(new Label { Text = $"{change.Name}: {change.CurrentValue} > {change.NewValue}" });
            Content = layout;
        }

        /// <summary>
        /// Runs a tapped element's actions, then shows the wizard again (its page and values as they now are).
        /// </summary>
        private static void Run(WizardViewModel wizard, WizardAction[] actions)
        {
            foreach (var action in actions)
            {
                if (action.Type == ActionType.GoToPage)
                    wizard.LoadPage(action.Value);
                else
                    wizard.MobileWorkspace.ActiveProfile.Parameters.FirstOrDefault(p => p.Name == action.Param)?.Value = action.Value;
            }
            wizard.Appear();
        }
    }
}
