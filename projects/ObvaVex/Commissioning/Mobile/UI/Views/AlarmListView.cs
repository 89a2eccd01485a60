/*
 * Builds the alarm screen with ScreenView's helpers, binding every control to AlarmListViewModel
 * by property name. Both tab lists and both "none" labels are always created, each bound to its
 * own visibility property. The view model therefore switches tabs by flipping flags instead of
 * rebuilding the view. Tapping an alarm only sets SelectedAlarm; what happens next is up to the
 * view model.
 */
using ObvaVex.Commissioning.Mobile.Resources;
using ObvaVex.Commissioning.Mobile.UI.ViewModels;
using ObvaVex.Commissioning.Mobile.ViewModels.DataModel;
using Xamarin.Forms;

namespace ObvaVex.Commissioning.Mobile.UI.Views
{
    /// <summary>
    /// The alarms: the active and history tabs, the tab's alarms (a tap showing one's detail) or the text saying there
    /// are none, and the report, reset or clear, and refresh commands.
    /// </summary>
    public class AlarmListView : ScreenView
    {
        /// <summary>
        /// Class constructor.
        /// </summary>
        public AlarmListView()
        {
            // Each row shows the alarm's Name, Description and TimeStamp. The list's visibility
            // follows the view model property whose name is passed in.
            CollectionView Alarms(string items, string isVisible)
            {
                var list = OnTap<AlarmListViewModel, AlarmInfoModel>(List(items, null, nameof(AlarmInfoModel.Name), nameof(AlarmInfoModel.Description), nameof(AlarmInfoModel.TimeStamp)), (screen, alarm) => screen.SelectedAlarm = alarm);
                list.SetBinding(IsVisibleProperty, isVisible);
                return list;
            }

            // The text is fixed; only visibility is bound.
            Label None(string text, string isVisible)
            {
                var label = new Label { Text = text };
                label.SetBinding(IsVisibleProperty, isVisible);
                return label;
            }

            // The caption is bound rather than fixed, so this one button serves both tabs, with
            // the view model supplying the text for the current tab.
            var clearReset = Button(null, nameof(AlarmListViewModel.ClearResetCommand));
            clearReset.SetBinding(Xamarin.Forms.Button.TextProperty, nameof(AlarmListViewModel.ClearResetToolbarItemText));
            // Controls are passed in the order they appear on screen.
            Show(Button(ApplicaStrings.ActiveAlarms, nameof(AlarmListViewModel.CmdActivePage), nameof(AlarmListViewModel.ShowTab)),
                Button(ApplicaStrings.AlarmHistory, nameof(AlarmListViewModel.CmdHistoryPage), nameof(AlarmListViewModel.ShowTab)),
                Alarms(nameof(AlarmListViewModel.ActiveAlarmItemList), nameof(AlarmListViewModel.IsActiveSelected)),
                Alarms(nameof(AlarmListViewModel.HistoryAlarmItemList), nameof(AlarmListViewModel.IsHistorySelected)),
                None(ApplicaStrings.NoActiveAlarms, nameof(AlarmListViewModel.NoAlarmActiveTextVisibility)),
                None(ApplicaStrings.NoAlarmHistory, nameof(AlarmListViewModel.NoAlarmHistoryTextVisibility)),
                Button(ApplicaStrings.SendEmail, nameof(AlarmListViewModel.SendReportCommand)),
                clearReset,
                Button(ApplicaStrings.Refresh, nameof(AlarmListViewModel.RefreshCommand)));
        }
    }
}
