using System.Linq;
using System.Threading.Tasks;
using ObvaVex.Commissioning.Mobile.Resources;
using ObvaVex.Commissioning.Mobile.UI.ViewModels;
using ObvaVex.Commissioning.Resources;
using ObvaVex.Components.Services;
using Xamarin.Forms;

namespace ObvaVex.Commissioning.Mobile.UI.Views
{
    /// <summary>
    /// The info: the app and device tabs, the tab's "Name: Value" rows (a tap running a row's action, or offering it
    /// with the actions of its menu), and the export of the device info and the upload of the diagnostic log.
    /// </summary>
    public class InfoView : ScreenView
    {
        /// <summary>
        /// Class constructor.
        /// </summary>
        public InfoView()
        {
            Button Tab(string text, int index)
            {
                var button = Button(text, nameof(InfoViewModel.ChangePage));
                button.CommandParameter = index;
                return button;
            }

            CollectionView Rows(string items, string isVisible)
            {
                var list = OnTap<InfoViewModel, InfoViewModel.InfoAdapter>(List(items, null), (info, row) =>
                {
                    if (!row.ShowMenu)
                        row.OnClick?.Invoke();
                    else
                        Task.Run(() =>
                        {
                            // The row's own action, under its name, comes first among its menu's.
                            var choices = (row.OnClick != null ? new[] { row.Name } : new string[0]).Concat(row.MenuActions.Keys).ToList();
                            var choice = IoC.Instance.Resolve<IDialogService>().SelectInput(new DialogInputSettings(null, row.Name, choices));
                            if (choice?.Length > 0)
                            {
                                if (row.MenuActions.TryGetValue(choice[0], out var action))
                                    action(null);
                                else
                                    row.OnClick();
                            }
                        });
                });
                list.ItemTemplate = new DataTemplate(() =>
                {
                    var label = new Label();
                    label.SetBinding(Label.TextProperty, new MultiBinding { Bindings = { new Binding(nameof(InfoViewModel.InfoAdapter.Name)), new Binding(nameof(InfoViewModel.InfoAdapter.Value)) }, StringFormat = "{0}: {1}" });
                    return label;
                });
                list.SetBinding(IsVisibleProperty, isVisible);
                return list;
            }

            Show(Tab(ApplicaStrings.ApplicationInfo, 0), Tab(ApplicaStrings.DeviceInfo, 1),
                Rows(nameof(InfoViewModel.ApplicaInfos), nameof(InfoViewModel.IsApplicaInfoSelected)),
                Rows(nameof(InfoViewModel.DeviceInfos), nameof(InfoViewModel.IsDeviceInfoSelected)),
                Button(ApplicaStrings.Export, nameof(InfoViewModel.ExportInfos)),
                Button(CommissioningStrings.DiagnosisInfo, nameof(InfoViewModel.ExportDiagnostic)));
        }
    }
}
