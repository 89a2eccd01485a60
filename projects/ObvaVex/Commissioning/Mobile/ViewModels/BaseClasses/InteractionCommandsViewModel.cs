/*
 * Gives mobile view models shared commands to open the alarm list, open the clone view, and save
 * the active machine's values as a named cloud configuration. It also watches for NFC project
 * changes while the view model is alive. Initialize subscribes to the static
 * NFCManager.ProjectChanged event and Release unsubscribes, so the two must be paired or the event
 * keeps the instance reachable.
 */
using System;
using System.IO;
using System.Threading.Tasks;
using System.Windows.Input;
using ObvaVex.Commissioning.Mobile.NFC.Events;
using ObvaVex.Commissioning.Mobile.Resources;
using ObvaVex.Commissioning.Mobile.UI.ViewModels;
using ObvaVex.Commissioning.Resources;
using ObvaVex.Commissioning.Services.Contracts;
using ObvaVex.Commissioning.ViewModels;
using ObvaVex.Commissioning.WebServices.Atvise.Services;
using ObvaVex.Components.Commands;
using ObvaVex.Components.Services;
using ObvaVex.Utils;

namespace ObvaVex.Commissioning.Mobile.ViewModels.BaseClasses
{
    public abstract class InteractionCommandsViewModel : BaseMobileNavigableViewModel
    {
        #region Commands

        /// <summary>
        /// Each command is created on first read and reused afterwards, so bindings always get the
        /// same instance.
        /// </summary>
        private ICommand goToAlarmsCommand;
        public ICommand GoToAlarms
        {
            get { return this.goToAlarmsCommand ?? (this.goToAlarmsCommand = new DelegateCommand(this.ExecuteGoToAlarms)); }
        }

        private ICommand createConfigurationCommand;
        public ICommand CreateConfiguration
        {
            get { return this.createConfigurationCommand ?? (this.createConfigurationCommand = new DelegateCommand(this.ExecuteCreateConfiguration)); }
        }

        private ICommand cloneMachineCommand;
        public ICommand CloneMachineCommand
        {
            get { return this.cloneMachineCommand ?? (this.cloneMachineCommand = new DelegateCommand(this.ExecuteCloneMachine)); }
        }

        #endregion

        #region Constructor

        protected InteractionCommandsViewModel() : base() { }

        #endregion

        #region Initialization

        /// <summary>
        /// Initializes the current instance.
        /// </summary>
        public override void Initialize()
        {
            base.Initialize();
            NFCManager.ProjectChanged += NFCManager_ProjectChanged;
        }

        /// <summary>
        /// Releases the current instance.
        /// </summary>
        public override void Release()
        {
            NFCManager.ProjectChanged -= this.NFCManager_ProjectChanged;
            base.Release();
        }

        #endregion

        #region Methods

        /// <summary>
        /// Executes the go to alarms command.
        /// </summary>
        private void ExecuteGoToAlarms()
        {
            IoC.Instance.Resolve<AlarmListViewModel>().Appear();
        }

        /// <summary>
        /// Executes the clone machineoperation.
        /// </summary>
        private void ExecuteCloneMachine()
        {
            IoC.Instance.Resolve<CloneViewModel>().Appear();
        }

        /// <summary>
        /// Create new Configuration based on active Machine
        /// </summary>
        private void ExecuteCreateConfiguration()
        {
            TaskUtils.DoAction(() =>
            {
                // Saving is refused with a message until the first monitoring pass has finished,
                // since parameter values are still being initialized.
                if (!MobileWorkspace.FirstMonitoringCompleted)
                {
                    DialogService.ShowMessage(new DialogMessageSettings(ApplicaStrings.InitializingParameters, DialogMessageType.Information, DialogButton.OK));
                    return;
                }

                IoC.Instance.Resolve<IFirebaseAnalyticsService>().LogEvent("Action_ConfigurationSave");
                string name = DialogService.RequestInput(
                    new DialogInputSettings(
                        string.Format(ApplicaStrings.InsertConfigurationName, ObvaVex.Commissioning.Resources.CommissioningStrings.Configuration.ToLower()),
                        string.Format(ApplicaStrings.SaveConfiguration, ObvaVex.Commissioning.Resources.CommissioningStrings.Configuration.ToLower()),
                        DialogInputType.Text,
                        ApplicaStrings.Name)
                    {
                        // The input dialog proposes a generated default name, preselected so
                        // typing replaces it; a blank or null reply ends without saving.
                        DefaultValue = IoC.Instance.Resolve<WorkspaceDesignerViewModel>().GenerateDefaultConfigurationName(),
                        IsTextSelected = true
                    });

                if (string.IsNullOrWhiteSpace(name))
                    return;

                // A name that differs from its own file name without extension is refused, which
                // catches separators and dots: "a/b" gives "b" and "conf.v2" gives "conf", so both
                // fail with an error message.
                if (name != System.IO.Path.GetFileNameWithoutExtension(name) || string.IsNullOrWhiteSpace(name))
                {
                    DialogService.ShowMessageAsync(new DialogMessageSettings(string.Format(ApplicaStrings.InvalidConfigurationName, ObvaVex.Commissioning.Resources.CommissioningStrings.Configuration.ToLower()), null, DialogMessageType.Error, DialogButton.OK), 2000);
                    return;
                }

                // Only a name that passes both checks reaches the save request.
                MobileWorkspace.SaveCloudConfigurationRequest(name);
            }, "ExecuteCreateConfiguration");
        }

        /// <summary>
        /// Captures when NFC Service detects a new project to process.
        /// </summary>
        /// <param name="sender">Sender.</param>
        /// <param name="e">Args.</param>
        private void NFCManager_ProjectChanged(object sender, NFCHeaderEventArg e)
        {
            // Unsubscribes before showing the dialog, so project changes raised while it is open
            // do not stack more dialogs.
            NFCManager.ProjectChanged -= this.NFCManager_ProjectChanged;

            // OK closes the workspace without awaiting it; any other result subscribes again so
            // the next project change is caught.
            if (DialogService.ShowMessage(new DialogMessageSettings(ApplicaStrings.ProjectChanged, null, DialogMessageType.Information, DialogButton.OK)) == DialogResult.OK)
            {
                MobileWorkspace.Close(true).ConfigureAwait(false);
            }
            else
            {
                NFCManager.ProjectChanged += this.NFCManager_ProjectChanged;
            }
        }

        #endregion
    }
}
