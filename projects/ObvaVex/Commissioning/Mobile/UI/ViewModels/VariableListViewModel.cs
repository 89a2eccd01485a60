/*
 * Shows the device's parameters for viewing and editing, either from the live workspace or from a
 * given configuration. The constructor resets the search text and tags, loads the visible
 * parameters into FilteredParameters and subscribes to structural list changes, which rebuild the
 * list. The FilteredParameters setter swaps incoming items for the configuration's own objects
 * when a configuration is set, and the getter orders them by the filter or by SortableName.
 * Selecting a parameter opens an editor and then clears the selection. Commands open the filters
 * page, NFC write and read, and a parameter export that can be emailed or shared.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Threading.Tasks;
using System.Windows.Input;
using ObvaVex.Commissioning.BusinessModels;
using ObvaVex.Commissioning.DataModels;
using ObvaVex.Commissioning.Mobile.Resources;
using ObvaVex.Commissioning.Mobile.Services;
using ObvaVex.Commissioning.Mobile.Services.Contracts;
using ObvaVex.Commissioning.Mobile.ViewModels.BaseClasses;
using ObvaVex.Commissioning.Mobile.ViewModels.DataModel;
using ObvaVex.Commissioning.Services;
using ObvaVex.Components.Commands;
using ObvaVex.Components.Services;
using ObvaVex.Utils;

namespace ObvaVex.Commissioning.Mobile.UI.ViewModels
{
    public class VariableListViewModel : InteractionCommandsViewModel
    {
        #region Public Properties

        bool showFilterText = true;
        private bool? showFilterButton;
        private Parameter selectedParameter;
        private Configuration currentConfiguration;
        private IList<Parameter> filteredParameters;
        private ICommand nfcWriteCommand;
        private ICommand nfcReadCommand;
        private ICommand exportParametersCommand;

        public bool ShowFilterButton
        {
            // Until a value is assigned, this follows the workspace's HasAvailableTags.
            get => showFilterButton ?? MobileWorkspace.HasAvailableTags;
            set => SetProperty(ref showFilterButton, value);
        }

        public bool ShowFilterText
        {
            get => showFilterText;
            set => SetProperty(ref showFilterText, value);
        }

        /// <summary>
        /// A plain property that raises no change notification, so changing it does not refresh
        /// FilteredParameters until something else raises that change.
        /// </summary>
        public string[] OrderedParamFilter { get; set; }

        public Parameter SelectedParameter
        {
            get => selectedParameter;

            set
            {
                // SetProperty returns true only when the value actually changes.
                if (SetProperty(ref selectedParameter, value))
                {
                    if (selectedParameter != null)
                    {
                        //Check that the parameter can be modified
                        if (selectedParameter.ValueUnion.HasValue && !selectedParameter.ReadOnly)
                        {
                            // Only parameters that have a value and are not read-only open the
                            // editor. ShowNotifyNFCWrite is passed as the callback.
                            IoC.Instance.Resolve<IPopupService>().EditParam(selectedParameter, ShowNotifyNFCWrite);
                        }
                    }

                    // Clears the selection so the same item can be chosen again. The nested set
                    // changes P to null, skips the null branch and sets null once more. That last
                    // call is unchanged, so SetProperty returns false and the recursion stops.
                    SelectedParameter = null;
                }
            }
        }

        public Configuration CurrentConfiguration
        {
            get => currentConfiguration;
            set
            {
                // Assigned without SetProperty. Only FilteredParameters is notified, and the
                // stored list is not re-mapped to this configuration until the FilteredParameters
                // setter runs again.
                currentConfiguration = value;
                OnPropertyChanged(nameof(FilteredParameters));
            }
        }

        public bool IsEdit => CurrentConfiguration != null;

        public IList<Parameter> FilteredParameters
        {
            get
            {
                // With a filter set, only the named parameters are kept, in the filter's order;
                // for example, a filter of {"B","A"} lists B before A. Otherwise the list is
                // sorted by SortableName.
                if (OrderedParamFilter?.Length > 0)
                {
                    // Parameters whose names are not in the filter are dropped.
                    IList<Parameter> parameters = filteredParameters?.Where(p => OrderedParamFilter.Contains(p.Name))
                                                        .OrderBy(p => OrderedParamFilter.IndexOf(p.Name))
                                                        .ToList();
                    // If the backing list is null, an empty list is stored and returned. Otherwise
                    // each read returns a new sorted copy, so changes to the returned list do not
                    // reach the backing field.
                    return parameters ??= filteredParameters = new List<Parameter>();
                }
                else
                {
                    IList<Parameter> parameters = filteredParameters?.OrderBy(p => p.SortableName)
                                                        .ToList();
                    return parameters ??= filteredParameters = new List<Parameter>();
                }
            }
            set
            {
                // With a configuration, this keeps the configuration's own parameters whose names
                // appear in the incoming list, in the configuration's order. For example, incoming
                // {A, C} against configuration {A, B, C} stores the configuration's A and C.
                // Without a configuration, the incoming list is stored as-is.
                _ = SetProperty(ref filteredParameters, CurrentConfiguration != null ? CurrentConfiguration.Parameters
                                                                                                            .Where(configurationParameter => value
                                                                                                                .Any(parameter => parameter.Name.Equals(configurationParameter.Name)))
                                                                                                            .ToList() : value);
            }
        }

        #endregion Public Properties

        /// <summary>
        /// A fresh list of either the configuration's parameters or the active profile's
        /// parameters.
        /// </summary>
        List<Parameter> Parameters => (CurrentConfiguration != null ? (IEnumerable<Parameter>)CurrentConfiguration.Parameters : MobileWorkspace.ActiveProfile.Parameters).ToList();

        #region Commands

        public ICommand OpenFiltersPage { get; }

        /// <summary>
        /// Each command is created on first read and cached in its backing field.
        /// </summary>
        public ICommand NFCWrite => nfcWriteCommand ??= new DelegateCommand(ExecuteNFCWrite);

        public ICommand NFCRead => nfcReadCommand ??= new DelegateCommand(ExecuteNFCRead);

        public ICommand ExportParameters => exportParametersCommand ??= new DelegateCommand(ExecuteExportParameters);

        #endregion

        #region Ctor

        public VariableListViewModel()
        {
            // The page starts with no search text and no tag enabled.
            MobileWorkspace.SearchText = string.Empty;
            foreach (var tag in MobileWorkspace.AvailableTags)
            {
                tag.Enabled = false;
            }

            OpenFiltersPage = new DelegateCommand(ExecuteOpenFiltersPage);

            PageTitle = ApplicaStrings.ParameterList;

            _ = MobileWorkspace.ProcessParametersOperation(context: WorkspaceContext.ShowOnShortcuts);

            // The list is filled before subscribing, so it does not depend on a change event to
            // get its first contents.
            FilteredParameters = MobileWorkspace.VisibleParameters.ToList();
            // The handler is removed when the page is discarded: the workspace holds this instance
            // through the handler, so the finalizer cannot run while the subscription is in place.
            MobileWorkspace.VisibleParameters.ListChanged += VisibleParameters_ListChanged;

            MobileWorkspace.ShowNotifyFirmware();
        }

        ~VariableListViewModel()
        {
            // The finalizer removes the same handler as OnDispose. Removing a handler that is no
            // longer attached has no effect.
            MobileWorkspace.VisibleParameters.ListChanged -= VisibleParameters_ListChanged;
        }

        /// <inheritdoc/>
        protected override void OnDispose()
        {
            MobileWorkspace.VisibleParameters.ListChanged -= VisibleParameters_ListChanged;
            base.OnDispose();
        }

        #endregion

        #region NavigationMethod

        void ExecuteOpenFiltersPage()
        {
            IoC.Instance.Resolve<FilterViewModel>().Appear();
        }

        #endregion

        #region NFC

        void ExecuteNFCWrite()
        {
            // The configuration is passed on only when editing one, which means the changes list
            // otherwise works on the live workspace.
            var viewModel = MasterPageViewModel.ChangesListViewModelFactory();

            if (CurrentConfiguration != null)
            {
                viewModel.CurrentConfiguration = CurrentConfiguration;
            }

            viewModel.Appear();
        }

        void ExecuteNFCRead()
        {
            IoC.Instance.Resolve<Commissioning.Services.Contracts.IFirebaseAnalyticsService>().LogEvent("Action_NFCRead");

            NfcPopupViewModel viewModel = IoC.Instance.Resolve<NfcPopupViewModel>();
            viewModel.Title = ApplicaStrings.ApproachNFCToRead;
            viewModel.NfcRequest = NfcRequest.Read;
            viewModel.Appear();
        }

        /// <summary>
        /// The notice appears only over a serial connection, outside configuration editing, on the
        /// first write of the session, and while the registry flag is true.
        /// </summary>
        async Task ShowNotifyNFCWrite()
        {
            _ = IoC.Instance.Resolve<IRegistryService>().TryGetValue("NFCWriteCheck", out bool nfcWriteCheck);
            if (MobileWorkspace.ConnectionType == ConnectionType.Serial
                 && CurrentConfiguration == null
                 && MobileWorkspace.IsFirstTimeNFCWriteNotify
                 && nfcWriteCheck)
            {
                if (await IoC.Instance.Resolve<IPopupService>().ShowNFCWriteNotify())
                {
                    // A true result from the popup clears the registry flag, so the notice is not
                    // shown on later sessions either.
                    _ = IoC.Instance.Resolve<IRegistryService>().TrySetValue("NFCWriteCheck", false);
                }

                // Cleared whether or not the popup returned true, so the notice does not repeat in
                // this session.
                MobileWorkspace.IsFirstTimeNFCWriteNotify = false;
            }
        }

        #endregion

        #region ExportParameters

        void ExecuteExportParameters()
        {
            // Runs on a background task that is not awaited, so the command returns immediately.
            Task.Run(async () =>
            {
                // Track the export params
                IoC.Instance.Resolve<Commissioning.Services.Contracts.IFirebaseAnalyticsService>().LogEvent("Action_ParametersExport");
                string path = null;
                LoadingOperation loadingOperation = new(ApplicaStrings.PleaseWait, ApplicaStrings.Loading);

                _ = await LoadingService.ExecuteOperationAsync(loadingOperation, async () =>
                 {
                     path = await MobileWorkspace.ExportParametersList();
                 });

                // A null path means the export produced no file, so an error is shown and nothing
                // is sent.
                if (path == null)
                {
                    _ = await IoC.Instance.Resolve<IPopupService>().ShowMessage(new DialogMessageSettings(ApplicaStrings.UnknownError, ApplicaStrings.Error, DialogMessageType.Information, DialogButton.Ok));
                    return;
                }
                //Required Delay after Popup Close.
                await Task.Delay(500);
                (string to, ExportType type, (DateTime, DateTime)?)? result = await IoC.Instance.Resolve<IPopupService>().ShowExport(new ExportRequest());
                // A null result means the export popup was dismissed. The date range in the result
                // is not used.
                if (result == null)
                {
                    return;
                }

                string deviceName = !string.IsNullOrWhiteSpace(MobileWorkspace.MenuTitle) ? MobileWorkspace.MenuTitle : ApplicaStrings.NamelessDevice;
                // Uses the OV machine code when the OV OEM ID is valid, and the plain machine code
                // otherwise.
                string machineCode = MobileWorkspace.TargetOemInfo.OV_OemID.IsValid() ? MobileWorkspace.TargetOemInfo.OV_MachineCode : MobileWorkspace.TargetOemInfo.MachineCode;
                string version = MobileWorkspace.Workspace.Info?.Version;

                // Any export type other than email or share does nothing.
                switch (result?.type)
                {
                    case ExportType.SendEmail:
                        string subject = ApplicaStrings.DataExportMailSubject + " " + deviceName + $" [{machineCode} v{version}]";
                        // Sends the exported file as an attachment with the device name, machine
                        // code and version in the subject. The returned value is ignored.
                        _ = MobileWorkspace.SendAttachmentsViaMail(subject, new[] { path });
                        break;
                    case ExportType.ShareWith:
                        (IoC.Instance.Resolve<IDialogService>() as MobileDialogService).SaveFile(new[] { path });
                        break;
                    default:
                        break;
                }
            });
        }

        #endregion

        /// <summary>
        /// Only structural changes rebuild the list through the FilteredParameters setter. Value
        /// changes (ItemChanged) and descriptor changes are ignored.
        /// </summary>
        private void VisibleParameters_ListChanged(object sender, ListChangedEventArgs e)
        {
            switch (e.ListChangedType)
            {
                case ListChangedType.ItemAdded:
                case ListChangedType.ItemDeleted:
                case ListChangedType.ItemMoved:
                case ListChangedType.Reset:
                    FilteredParameters = MobileWorkspace.VisibleParameters.ToList();
                    break;
            }
        }
    }
}
