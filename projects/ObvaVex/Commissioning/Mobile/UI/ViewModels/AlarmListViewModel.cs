/*
 * Backs an alarms page with two tabs, live alarms and alarm history, both filled from
 * MobileWorkspace. The constructor subscribes to value changes of workspace parameters carrying
 * alarm attributes, and OnDispose removes those handlers. Each value change restarts a 500 ms
 * quiet period, after which the matching list is reloaded once. Each tab loads its list behind a
 * loading overlay on its first visit only, and TabChanged reports the selected tab as 0 for live
 * and 1 for history. Commands reset alarms, clear the log, refresh the history, or write the
 * selected tab's alarms to a report file and mail it.
 */
using ObvaVex.Commissioning.BusinessModels;
using ObvaVex.Commissioning.Mobile.Services.Contracts;
using ObvaVex.Commissioning.Mobile.Utils;
using ObvaVex.Commissioning.Mobile.Resources;
using ObvaVex.Commissioning.Mobile.ViewModels.BaseClasses;
using ObvaVex.Commissioning.Mobile.ViewModels.DataModel;
using ObvaVex.Commissioning.ViewModels;
using ObvaVex.Communication;
using ObvaVex.Components;
using ObvaVex.Components.Commands;
using ObvaVex.Components.Entities;
using ObvaVex.Components.Services;
using ObvaVex.Targeting;
using ObvaVex.Utils;
using NPOI.SS.Formula.Functions;
using NPOI.XSSF.UserModel;
using NPOI.XSSF.UserModel.Extensions;
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Linq.Dynamic.Core;
using System.Threading.Tasks;
using System.Windows.Input;
using Xamarin.Essentials;
using Xamarin.Forms.PlatformConfiguration.WindowsSpecific;
using ObvaVex.Commissioning.Services.Contracts;
using ObvaVex.Commissioning.Resources;
using ObvaVex.Commissioning.Utils;

namespace ObvaVex.Commissioning.Mobile.UI.ViewModels
{
	/// <summary>
	/// ViewModel for the Active Alarm Page
	/// </summary>
	public class AlarmListViewModel : BaseMobileNavigableViewModel
	{
		#region Variables

		/// <summary>
		/// Whether the tab strip is shown at all; it is decided once in the constructor from the
		/// available alarm sources.
		/// </summary>
		private bool showTab = false;
		private bool anyAlarmActive = false;
		private bool noAlarmActiveTextVisibility = false;
		private bool noAlarmHistoryTextVisibility = false;
		private bool enableAlarmReset = false;
		private bool enableLogReset = false;
		/// <summary>
		/// Only one of isActiveSelected and isHistorySelected is true after ShowActivePage or
		/// ShowHistoryPage runs, and the two no-alarm texts depend on them.
		/// </summary>
		private bool isActiveSelected = false;
		private bool isHistorySelected = false;
		private string clearResetToolbarItemText;

		private AlarmInfoModel selectedAlarm = null;

		private List<AlarmInfoModel> activeAlarmItemList = null;
		private List<AlarmInfoModel> historyAlarmItemList = null;

		private ICommand cmdActivePage = null;
		private ICommand cmdHistoryPage = null;
		private ICommand sendReportCommand;
		private ICommand clearResetCommand;
		private ICommand refreshCommand;
		private ICommand clearLogsCommand;
		private ICommand resetAlarmsCommand;

		/// <summary>
		/// Set on the first visit to each tab so that later visits only raise TabChanged.
		/// ExecuteClearLogs resets historyInit to force the history list to load again.
		/// </summary>
		private bool activeInit = false;
		private bool historyInit = false;

		#endregion

		#region Properties

		/// <summary>
		/// Shows if the alarm tab should be shown
		/// </summary>
		public bool ShowTab
		{
			get => showTab;
			private set => SetProperty(ref showTab, value);
		}

		/// <summary>
		/// Shows if there is any alarm active
		/// </summary>
		public bool AnyAlarmActive
		{
			get => anyAlarmActive;
			private set => SetProperty(ref anyAlarmActive, value);
		}

		/// <summary>
		/// Shows if the text for no active alarms is visible
		/// </summary>
		public bool NoAlarmActiveTextVisibility
		{
			get => noAlarmActiveTextVisibility;
			set => SetProperty(ref noAlarmActiveTextVisibility, value);
		}

		/// <summary>
		/// Shows if the text for an empty alarm history is visible
		/// </summary>
		public bool NoAlarmHistoryTextVisibility
		{
			get => noAlarmHistoryTextVisibility;
			set => SetProperty(ref noAlarmHistoryTextVisibility, value);
		}

		/// <summary>
		/// Is alarm reset available
		/// </summary>
		public bool EnableAlarmReset
		{
			get => enableAlarmReset;
			private set => SetProperty(ref enableAlarmReset, value);
		}
		/// <summary>
		/// Is log reset available
		/// </summary>
		public bool EnableLogReset
		{
			get => enableLogReset;
			private set => SetProperty(ref enableLogReset, value);
		}

		/// <summary>
		/// Shows if the active alarm tab is selected
		/// </summary>
		public bool IsActiveSelected
		{
			get => isActiveSelected;
			private set
			{
				SetProperty(ref isActiveSelected, value);
				// This assignment passes through SetProperty so that bindings to
				// ClearResetToolbarItemText are notified. The getter does not read the stored
				// "LIVE"/"HISTORY" value; it returns ResetAlarms or ClearLogs based on
				// IsActiveSelected.
				ClearResetToolbarItemText = isActiveSelected ? "LIVE" : "HISTORY";
			}
		}

		/// <summary>
		/// Shows if the alarm log tab is selected
		/// </summary>
		public bool IsHistorySelected
		{
			get => isHistorySelected;
			private set => SetProperty(ref isHistorySelected, value);
		}

		/// <summary>
		/// Text of the clear/reset toolbar item
		/// </summary>
		public string ClearResetToolbarItemText
		{
			// A null resource string becomes "" so the toolbar never binds to null.
			get => IsActiveSelected ? ApplicaStrings.ResetAlarms ?? "" : ApplicaStrings.ClearLogs ?? "";
			private set => SetProperty(ref clearResetToolbarItemText, value);
		}

		/// <summary>
		/// Selected alarm
		/// </summary>
		public AlarmInfoModel SelectedAlarm
		{
			get => selectedAlarm;
			set
			{
				// A popup is shown only when SetProperty reports a change to a non-null alarm.
				if (SetProperty(ref selectedAlarm, value))
				{
					if (selectedAlarm != null)
					{
						IoC.Instance.Resolve<IPopupService>().ShowAlarm(selectedAlarm);
					}
					// The field is cleared directly, without notification, so selecting the same
					// alarm again counts as a new change. For example, tapping A shows the popup
					// and the field returns to null, so a second tap on A goes from null to A and
					// shows it again.
					selectedAlarm = null;
				}

			}
		}

		/// <summary>
		/// List of active alarms
		/// </summary>
		public List<AlarmInfoModel> ActiveAlarmItemList
		{
			// The getter creates an empty list on demand, so Count checks here and in the page
			// methods never see null, even if a null list is assigned.
			get => activeAlarmItemList ?? (activeAlarmItemList = new List<AlarmInfoModel>());
			set
			{
				SetProperty(ref activeAlarmItemList, value);
				// Both flags are recomputed because either list can change at any time, but only
				// the selected tab's flag can be true. For example, with the live tab selected and
				// zero active alarms, NoAlarmActiveTextVisibility becomes true and
				// NoAlarmHistoryTextVisibility false.
				NoAlarmActiveTextVisibility = IsActiveSelected && ActiveAlarmItemList.Count == 0;
				NoAlarmHistoryTextVisibility = IsHistorySelected && HistoryAlarmItemList.Count == 0;
			}
		}

		/// <summary>
		/// List of alarm history
		/// </summary>
		public List<AlarmInfoModel> HistoryAlarmItemList
		{
			get => historyAlarmItemList ?? (historyAlarmItemList = new List<AlarmInfoModel>());
			set
			{
				SetProperty(ref historyAlarmItemList, value);
				NoAlarmActiveTextVisibility = IsActiveSelected && ActiveAlarmItemList.Count == 0;
				NoAlarmHistoryTextVisibility = IsHistorySelected && HistoryAlarmItemList.Count == 0;
			}
		}

		#endregion

		#region Commands

		/// <summary>
		/// Raised when the selected tab changes
		/// </summary>
		public event EventHandler TabChanged;

		/// <summary>
		/// Command to show the Active Page
		/// </summary>
		public ICommand CmdActivePage
		{
			get
			{
				// Each command is created on first access and cached, so bindings always receive
				// the same instance.
				return cmdActivePage ?? (cmdActivePage = new DelegateCommand(() =>
				{
					ShowActivePage();
				}));
			}
		}

		/// <summary>
		/// Command to show the History Page
		/// </summary>
		public ICommand CmdHistoryPage
		{
			get
			{
				return cmdHistoryPage ?? (cmdHistoryPage = new DelegateCommand(() =>
				{
					ShowHistoryPage();
				}));
			}
		}

		/// <summary>
		/// Command to send the report
		/// </summary>
		public ICommand SendReportCommand
		{
			get
			{
				return sendReportCommand ?? (sendReportCommand = new DelegateCommand(() =>
				{
					ExecuteSendReport();
				}));
			}
		}

		/// <summary>
		/// Command to reset alarms or clear logs, depending on the selected tab
		/// </summary>
		public ICommand ClearResetCommand
		{
			get
			{
				// Dispatches to reset or clear according to the tab selected when the command
				// runs.
				return clearResetCommand ?? (clearResetCommand = new DelegateCommand(() =>
				{
					ExecuteClearReset();
				}));
			}
		}

		/// <summary>
		/// Command to RefreshAlarms
		/// </summary>
		public ICommand RefreshCommand
		{
			get
			{
				return refreshCommand ?? (refreshCommand = new DelegateCommand(() =>
				{
					ExecuteRefresh();
				}));
			}
		}

		/// <summary>
		/// Command to resetHistory
		/// </summary>
		public ICommand ClearLogsCommand
		{
			get
			{
				return clearLogsCommand ?? (clearLogsCommand = new DelegateCommand(() =>
				{
					ExecuteClearLogs();
				}));
			}
		}
		/// <summary>
		/// Command to ResetAlarms
		/// </summary>
		public ICommand ResetAlarmsCommand
		{
			get
			{
				return resetAlarmsCommand ?? (resetAlarmsCommand = new DelegateCommand(() =>
				{
					ExecuteResetAlarms();
				}));
			}
		}

		#endregion

		#region Constructors

		/// <summary>
		/// Constructor
		/// </summary>
		public AlarmListViewModel() : base()
		{
			#region Add Handlers

			// Only parameters with a non-null Watch are subscribed. The query is deferred, so each
			// later Count() runs the filter again over the current workspace parameters.
			IEnumerable<Parameter> activeAlarmParameters = MobileWorkspace.Workspace.Parameters?
				.Where(p => p.HasAttribute(ParameterAttributes.ActiveAlarm) && p.Watch != null);
			activeAlarmParameters?.ForEach(p => p.PropertyChanged += AlarmActive_PropertyChanged);

			IEnumerable<Parameter> historyAlarmParameters = MobileWorkspace.Workspace.Parameters?
				.Where(p => (p.HasAttribute(ParameterAttributes.Alarms) || p.HasAttribute(ParameterAttributes.AlarmsO) || p.HasAttribute(ParameterAttributes.AlarmsFirstOut)) && p.Watch != null);
			historyAlarmParameters?.ForEach(p => p.PropertyChanged += AlarmHistory_PropertyChanged);

			// Reset is offered only if the active profile contains a parameter marked
			// ResetProtectedParam; clearing the log likewise needs a ResetLogParam parameter.
			ProfileParameter releasePropActiveAlarm = MobileWorkspace.ActiveProfile.Parameters.FirstOrDefault(p => p.HasAttribute(ParameterAttributes.ResetProtectedParam));
			EnableAlarmReset = releasePropActiveAlarm != null;

			ProfileParameter releasePropHistory = MobileWorkspace.ActiveProfile.Parameters.FirstOrDefault(p => p.HasAttribute(ParameterAttributes.ResetLogParam));
			EnableLogReset = releasePropHistory != null;
			#endregion

			// The tab strip needs at least one active alarm parameter and at least one history
			// source: legacy alarm names, AlarmsOS entries or history parameters. With three
			// active parameters and no history source at all, ShowTab is false.
			ShowTab = (MobileWorkspace.LegacyAlarmsName?.Count > 0 || MobileWorkspace.CurrentCommissioningInfo?.AlarmsOS?.Length > 0 
				|| historyAlarmParameters?.Count() > 0)
				&& activeAlarmParameters?.Count() > 0;

			// The page opens on the live tab when active alarm parameters exist, otherwise on the
			// history tab.
			if (activeAlarmParameters?.Count() > 0)
			{
				ShowActivePage();
			}
			else
			{
				ShowHistoryPage();
			}
		}

		/// <inheritdoc/>
		protected override void OnDispose()
		{
			#region Remove Handlers

			// The filters here omit the Watch check, so they cover the subscribed parameters plus
			// some that were never subscribed. Removing a handler that was never added leaves a
			// standard event unchanged.
			MobileWorkspace.Workspace.Parameters?
				.Where(p => p.HasAttribute(ParameterAttributes.ActiveAlarm))
				.ForEach(p => p.PropertyChanged -= AlarmActive_PropertyChanged);
			MobileWorkspace.Workspace.Parameters?
				.Where(p => p.HasAttribute(ParameterAttributes.Alarms) || p.HasAttribute(ParameterAttributes.AlarmsO) || p.HasAttribute(ParameterAttributes.AlarmsFirstOut))
				.ForEach(p => p.PropertyChanged -= AlarmHistory_PropertyChanged);

			#endregion

			base.OnDispose();
		}

		#endregion

		#region Refresh Alarms

		private DateTime LastAlarmActiveChanged { get; set; }

		private Task UpdatingAlarmActive { get; set; }

		/// <summary>
		/// Debounces bursts of alarm changes: each call stamps the time, and only the first call
		/// starts a task. That task polls every 100 ms until 500 ms pass without a new stamp. For
		/// changes at 0, 200 and 400 ms, the loop ends at the first check after 900 ms and the list
		/// reloads once.
		/// </summary>
		private void OnAlarmActiveChanged()
		{
			LastAlarmActiveChanged = DateTime.Now;

			if (UpdatingAlarmActive == null)
			{
				UpdatingAlarmActive = TaskUtils.DoAction(async () =>
				{
					while (LastAlarmActiveChanged.AddMilliseconds(500) > DateTime.Now)
					{
						await Task.Delay(100);
					}
					LoadAlarmsDataActive();
					// Clearing the task reference lets the next change start a new debounce cycle.
					UpdatingAlarmActive = null;
				}, nameof(OnAlarmActiveChanged));
			}
		}

		private void LoadAlarmsDataActive()
		{
			// The setter also refreshes the no-alarm text flags, so AnyAlarmActive is derived
			// afterwards from the same new list.
			ActiveAlarmItemList = MobileWorkspace.LoadAlarmsDataActive();
			AnyAlarmActive = ActiveAlarmItemList?.Count > 0;
		}

		private DateTime LastAlarmHistoryChanged { get; set; }

		private Task UpdatingAlarmHistory { get; set; }

		private void OnAlarmHistoryChanged()
		{
			LastAlarmHistoryChanged = DateTime.Now;

			if (UpdatingAlarmHistory == null)
			{
				UpdatingAlarmHistory = TaskUtils.DoAction(async () =>
				{
					// Same debounce as the live list, with its own timestamp and task so the two
					// lists never delay each other.
					while (LastAlarmHistoryChanged.AddMilliseconds(500) > DateTime.Now)
					{
						await Task.Delay(100);
					}
					LoadAlarmsDataHistory();
					UpdatingAlarmHistory = null;
				}, nameof(OnAlarmHistoryChanged));
			}
		}

		private void LoadAlarmsDataHistory()
		{
			HistoryAlarmItemList = MobileWorkspace.LoadAlarmsDataHistory();
		}

		#endregion Refresh Alarms

		#region Commands Execution

		/// <summary>
		/// Shows the Active Page
		/// </summary>
		public async void ShowActivePage()
		{
			PageTitle = ApplicaStrings.ActiveAlarms;
			IsActiveSelected = true;
			IsHistorySelected = false;

            // The flag first uses the list already held, which is empty on the first visit until
            // the load finishes and the list setter updates it.
            NoAlarmActiveTextVisibility = ActiveAlarmItemList.Count == 0;
			NoAlarmHistoryTextVisibility = false;

            // Later visits skip loading and only tell the view which tab is selected.
            if (activeInit)
			{
				TabChanged?.Invoke(this, new TabChangedEventArgs(IsActiveSelected?0:1));
				return;
			}

			// The flag is set before the await, so a second tap during the first load does not
			// start another load.
			activeInit = true;

			LoadingOperation op = new LoadingOperation(ApplicaStrings.PleaseWait, ApplicaStrings.Loading, 0, -1);

			await LoadingService.ExecuteOperationAsync(op, () =>
			{
				LoadAlarmsDataActive();

                // The load runs inside the loading operation, so the event is marshalled back to
                // the UI thread before listeners handle it.
                DispatcherService.ExecuteOnUiThread(() =>
                {
                    TabChanged?.Invoke(this, new TabChangedEventArgs(IsActiveSelected?0:1));
                });
            });
		}

		private async void ShowHistoryPage()
		{
			PageTitle = ApplicaStrings.AlarmHistory;
			IsActiveSelected = false;
			IsHistorySelected = true;
			
			NoAlarmActiveTextVisibility = false;
			NoAlarmHistoryTextVisibility = HistoryAlarmItemList.Count == 0;

			if (historyInit)
            {
				TabChanged?.Invoke(this, new TabChangedEventArgs(IsActiveSelected ? 0 : 1));
				return;
			}

            historyInit = true;

			LoadingOperation op = new LoadingOperation(ApplicaStrings.PleaseWait, ApplicaStrings.Loading, 0, -1);

			await LoadingService.ExecuteOperationAsync(op, () =>
			{
				LoadAlarmsDataHistory();
                DispatcherService.ExecuteOnUiThread(() =>
                {
                    TabChanged?.Invoke(this, new TabChangedEventArgs(IsActiveSelected?0:1));
                });
            });
		}

		private void ExecuteClearReset()
		{
			if(isActiveSelected)
			{
				ExecuteResetAlarms();
			}
			else 
			{
				ExecuteClearLogs();
			}
		}
		
		/// <summary>
		/// The reset runs through TaskUtils.DoAction, so the command returns without waiting for
		/// it.
		/// </summary>
		private void ExecuteResetAlarms()
		{
			TaskUtils.DoAction(() =>
			{
				MobileWorkspace.ResetAlarms();

			}, nameof(ExecuteResetAlarms));
		}

		private void ExecuteClearLogs()
		{
			TaskUtils.DoAction(() =>
			{
				MobileWorkspace.WipeHistory();

				// Clearing historyInit makes ShowHistoryPage reload the now wiped history behind
				// the loading overlay; it also switches the page to the history tab.
				historyInit = false;
				ShowHistoryPage();

			}, nameof(ExecuteClearLogs));
			
		}

		private void ExecuteSendReport()
		{
			try
			{
				//Check for the report extension
				string reportExtension;
				// The report extension is read from the registry key "LogMgmtExtension", with the
				// XLSX extension as the default.
				MobileWorkspace.RegistryService.TryGetValue("LogMgmtExtension", out reportExtension, Constants.XLSX_EXTENSION);

				//Create Event
				IFirebaseAnalyticsService firebaseService = IoC.Instance.Resolve<IFirebaseAnalyticsService>();
				// The analytics event records whether the live or the history tab was exported and
				// which file extension was used.
				firebaseService.PutString("pribero_AlarmReport_type", IsActiveSelected ? "active" : "historic");
				firebaseService.PutString("pribero_AlarmReport_ext", reportExtension);
				firebaseService.LogEvent("Action_AlarmReport");

				//Get Device name
				string deviceName = String.IsNullOrWhiteSpace(MobileWorkspace.MenuTitle) ? ApplicaStrings.NamelessDevice.Replace(' ', '_') : MobileWorkspace.MenuTitle;
				//Get Machine code
				string machineCode = MobileWorkspace.TargetOemInfo.OV_OemID.IsValid() ? MobileWorkspace.TargetOemInfo.OV_MachineCode : MobileWorkspace.TargetOemInfo.MachineCode;
				//Get App version
				string appVersion = MobileWorkspace.Workspace.Info?.Version;

				//Generate file name
				string timestamp = DateTime.Now.ToString(DateUtils.DateTimeFormat);
				// The name follows the pattern device_tab_Logs_machine_version_timestamp.extension
				// with spaces turned into underscores. Colons in the timestamp become dots because
				// colons are not allowed in file names on common file systems.
				string file_name = "";
				string path = "";
				string report_subject = "";
				timestamp = ApplicationUtils.RemoveInvalidCharacters(timestamp).Replace(':', '.');
				if (IsActiveSelected)
				{
					file_name = $"{deviceName.RemoveInvalidCharacters()}_{ApplicaStrings.ActiveAlarms}_{CommissioningStrings.Logs}_{machineCode}_{appVersion}_{timestamp}.{reportExtension}".Replace(' ', '_');
					path = Path.Combine(MobileWorkspace.PersonalPaths.ReportsFolder, file_name);
					// The folder is created before the file is written, and CreateDirectory does
					// nothing if the folder already exists.
					Directory.CreateDirectory(MobileWorkspace.PersonalPaths.ReportsFolder);
					report_subject = ApplicaStrings.ActiveAlarmsMailSubject;
					// The alarms are reloaded from the workspace instead of reusing the bound
					// list, so the report reflects the state at export time.
					MobileWorkspace.CreateAlarmsCSV(MobileWorkspace.LoadAlarmsDataActive(), path);
				}
				else
				{
					file_name = $"{deviceName.RemoveInvalidCharacters()}_{ApplicaStrings.AlarmHistory}_{CommissioningStrings.Logs}_{machineCode}_{appVersion}_{timestamp}.{reportExtension}".Replace(' ', '_');
					path = Path.Combine(MobileWorkspace.PersonalPaths.ReportsFolder, file_name);
					Directory.CreateDirectory(MobileWorkspace.PersonalPaths.ReportsFolder);
					report_subject = ApplicaStrings.AlarmHistoryMailSubject;
					MobileWorkspace.CreateAlarmsCSV(MobileWorkspace.LoadAlarmsDataHistory(), path, true);
				}

				// For example, device "Pump", machine code "M42" and version "2.1" give the
				// subject "<mail subject>: Pump [M42 v2.1]".
				string subject = report_subject + ": " + deviceName + " [" + machineCode + " v" + appVersion + "]";
				if (!String.IsNullOrWhiteSpace(path))
				{
					string[] attachs = { path };
					MobileWorkspace.SendAttachmentsViaMail(subject, attachs);
				}
			}
			catch (Exception)
			{
				// Any failure while building, writing or mailing the report shows one generic
				// error popup, and the popup task is not awaited.
				_ = IoC.Instance.Resolve<IPopupService>().ShowMessage(new DialogMessageSettings(ApplicaStrings.UnknownError, ApplicaStrings.Error, DialogMessageType.Error, DialogButton.Ok));
			}
		}

		/// <summary>
		/// Only the history list is reloaded here; the live list is refreshed through parameter
		/// change notifications.
		/// </summary>
		private void ExecuteRefresh()
		{
			LoadingOperation op = new LoadingOperation(ApplicaStrings.PleaseWait, ApplicaStrings.Loading, 0, -1);

			_ = LoadingService.ExecuteOperationAsync(op, () =>
			{
				LoadAlarmsDataHistory();
            });
		}

		/// <summary>
		/// Fires when a parameter property change
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void AlarmActive_PropertyChanged(object sender, PropertyChangedEventArgs e)
		{
			// Only changes to Value trigger a reload; other property notifications from the
			// parameter are ignored.
			if (e.PropertyName == nameof(Parameter.Value))
			{
				OnAlarmActiveChanged();
			}
		}

		/// <summary>
		/// Fires when a parameter property change
		/// </summary>
		/// <param name="sender"></param>
		/// <param name="e"></param>
		private void AlarmHistory_PropertyChanged(object sender, PropertyChangedEventArgs e)
		{
			// As for live alarms, only Value changes start the debounced history reload.
			if (e.PropertyName == nameof(Parameter.Value))
			{
				OnAlarmHistoryChanged();
			}
		}

		#endregion

		/// <summary>
		/// Class that stores the information that are sent with the TabChanged event
		/// </summary>
		public class TabChangedEventArgs : EventArgs
		{
			
			/// <summary>
			/// Returns the current Tab Index
			/// </summary>
			public int TabIndex { get; private set; }

			/// <summary>
			/// Constructor
			/// </summary>
			/// <param name="tabIndex">Current Tab Index</param>
			public TabChangedEventArgs(int tabIndex)
			{
				// The index as raised by this view model is 0 when the live tab is selected and 1
				// when the history tab is selected.
				TabIndex = tabIndex;
			}

		}

	}
}
