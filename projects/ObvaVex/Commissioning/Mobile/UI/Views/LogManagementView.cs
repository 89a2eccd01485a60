using System.Linq;
using ObvaVex.Commissioning.Mobile.UI.ViewModels;
using Xamarin.Forms;

namespace ObvaVex.Commissioning.Mobile.UI.Views
{
    /// <summary>
    /// The data logs: the presets (a tap showing one), then the preset's series and its entries grouped by time, with
    /// their values. Full screen, the phone's back button leaves for home.
    /// </summary>
    public class LogManagementView : ScreenView
    {
        private readonly StackLayout data = new StackLayout();

        /// <summary>
        /// Class constructor.
        /// </summary>
        public LogManagementView()
        {
            Show(List(nameof(LogManagementViewModel.Presets), nameof(LogManagementViewModel.SelectedPreset), nameof(IniDataFilter.FilterName)), data);
        }

        /// <inheritdoc />
        protected override void OnBindingContextChanged()
        {
            base.OnBindingContextChanged();
            if (!(BindingContext is LogManagementViewModel screen))
                return;
            ShowData(screen);
            // The list is the last that a preset shown changes.
            screen.PropertyChanged += (sender, e) =>
            {
                if (e.PropertyName == nameof(LogManagementViewModel.TimestampGroups))
                    Device.BeginInvokeOnMainThread(() => ShowData(screen));
            };
        }

        /// <inheritdoc />
        protected override bool OnBackButtonPressed()
        {
            if (!(BindingContext is LogManagementViewModel screen) || !screen.IsFullscreen)
                return base.OnBackButtonPressed();
            screen.CmdExecuteFullscreenOut?.Execute(null);
            return true;
        }

        private void ShowData(LogManagementViewModel screen)
        {
            data.Children.Clear();
            foreach (var serie in screen.Series)
                data.Children.Add(new Label { Text = $"{serie.Label}: {string.Join(" ", serie.Source.Select(point => point.Value?.INT))}" });
            foreach (var group in screen.TimestampGroups)
                data.Children.Add(new Label { Text = $"{group.TimestampString} {group.ElementDescription}: {string.Join(", ", group.Select(log => $"{log.LogName} {log.Value}"))}" });
        }
    }
}
