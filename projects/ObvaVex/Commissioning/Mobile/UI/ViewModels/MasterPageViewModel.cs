using ObvaVex.Commissioning.ViewModels;
using ObvaVex.Commissioning.BusinessModels;
using ObvaVex.Commissioning.Mobile.UI.ViewModels;
using ObvaVex.Commissioning.Mobile.ViewModels.BaseClasses;
using ObvaVex.Commissioning.Mobile;
using ObvaVex.Commissioning.Mobile.Resources;
using ObvaVex.Components.ViewModels;
using System;
using System.Linq;
using System.Collections.Generic;
using System.IO;
using ObvaVex.Commissioning.Mobile.ViewModels;
using ObvaVex.Commissioning.Mobile.Services;
using ObvaVex.Commissioning.Services.Contracts;
using ObvaVex.Components.Services;
using ObvaVex.Targeting;

namespace ObvaVex.Commissioning.Mobile.UI.ViewModels
{
    /// <summary>
    /// Master page view model.
    /// </summary>
    public class MasterPageViewModel : BaseServicesViewModel
    {
        /// <summary>
        /// Gets the mobile workspace.
        /// </summary>
        /// <value>The mobile workspace.</value>
        public MobileWorkspace MobileWorkspace => mobileWorkspace ?? (mobileWorkspace = (MobileWorkspace)IoC.Instance.Resolve<WorkspaceDesignerViewModel>());
        /// <summary>
        /// Resolved once per instance and cached. The cast throws if the registered
        /// WorkspaceDesignerViewModel is not a MobileWorkspace.
        /// </summary>
        MobileWorkspace mobileWorkspace;

        /// <summary>
        /// Gets the master page items.
        /// </summary>
        /// <value>The master page items.</value>
        public virtual IEnumerable<DataModel.MasterPageItem> MasterPageItems => BuildMasterPageItems();

        /// <summary>
        /// Gets the title.
        /// </summary>
        /// <value>The title.</value>
        public string Title => MobileWorkspace.MenuTitle ?? string.Empty;

        /// <summary>
        /// Gets the subtitle.
        /// </summary>
        /// <value>The subtitle.</value>
        public string Subtitle => MobileWorkspace.MenuSubTitle ?? string.Empty;

        /// <summary>
        /// Gets the connect page item.
        /// </summary>
        /// <value>The connect page item.</value>
        protected DataModel.MasterPageItem ConnectPageItem => new DataModel.MasterPageItem()
        {
            Title = ApplicaStrings.Connect,
            IconSource = Constants.MENU_CONNECT_ICON,
            IsEnabled = true,
            ProduceTargetViewModel = ConnectPageViewModelFactory,
        };

        /// <summary>
        /// Gets the settings page item.
        /// </summary>
        /// <value>The settings page item.</value>
        protected DataModel.MasterPageItem SettingsPageItem => new DataModel.MasterPageItem()
        {
            Title = ApplicaStrings.Settings,
            IconSource = Constants.MENU_SETTINGS_ICON,
            IsEnabled = true,
            ProduceTargetViewModel = () =>
            {
                var vm = IoC.Instance.Resolve<SettingsViewModel>();
                vm.ShowInChildPage = false;
                return vm;
            },
        };

        /// <summary>
        /// Gets the packets manager page item.
        /// </summary>
        /// <value>The packets manager page item.</value>
        protected DataModel.MasterPageItem PacketsManagerPageItem => new DataModel.MasterPageItem()
        {
            Title = ApplicaStrings.PacketsManager,
            IconSource = Constants.MENU_CONTENT_ICON,
            IsEnabled = true,
            ProduceTargetViewModel = () =>
            {
                var vm = IoC.Instance.Resolve<PacketsManagerViewModel>();
                vm.ShowInChildPage = false;
                return vm;
            },
        };

        /// <summary>
        /// Gets the dynamic ui page.
        /// </summary>
        /// <value>The dynamic ui page.</value>
        protected DataModel.MasterPageItem DynamicPageItem => new DataModel.MasterPageItem()
        {
            Title = ApplicaStrings.ConfigurationWizard,
            IconSource = Constants.MENU_HOME_ICON,
            IsEnabled = true,
            ProduceTargetViewModel = HomeViewModelFactory,
        };

        /// <summary>
        /// Gets the parameter list page.
        /// </summary>
        /// <value>The parameter list page.</value>
        protected DataModel.MasterPageItem ParameterListPageItem => new DataModel.MasterPageItem()
        {
            Title = ApplicaStrings.ParameterList,
            IsEnabled = true,
            IconSource = Constants.MENU_LIST_ICON,
            ProduceTargetViewModel = ParametersListViewModelFactory,
        };

        /// <summary>
        /// Gets the configuration page.
        /// </summary>
        /// <value>The configuration page.</value>
        protected DataModel.MasterPageItem ConfigurationPageItem => new DataModel.MasterPageItem()
        {
            Title = ApplicaStrings.Configurations,
            IsEnabled = true,
            IconSource = Constants.MENU_CONFIGURATIONS_ICON,
            ProduceTargetViewModel = () =>
            {
                var vm = IoC.Instance.Resolve<ConfigurationsListViewModel>();
                vm.ShowInChildPage = false;
                return vm;
            },
        };

        protected DataModel.MasterPageItem ShareConfigurationPageItem => new DataModel.MasterPageItem()
        {
            Title = ApplicaStrings.Share,
            IsEnabled = true,
            IconSource = Constants.MENU_SHARE_ICON,
            ProduceTargetViewModel = () =>
            {
                var vm = IoC.Instance.Resolve<ShareConfigurationViewModel>();
                vm.ShowInChildPage = false;
                return vm;
            },
        };

        /// <summary>
        /// Gets the alarms page item.
        /// </summary>
        /// <value>The alarms page item.</value>
        protected DataModel.MasterPageItem AlarmsPageItem => new DataModel.MasterPageItem()
        {
            Title = ApplicaStrings.Alarms,
            IsEnabled = true,
            IconSource = Constants.MENU_ALARMS_ICON,
            ProduceTargetViewModel = () =>
            {
                var vm = IoC.Instance.Resolve<AlarmListViewModel>();
                vm.ShowInChildPage = false;
                return vm;
            },
        };

        /// <summary>
        /// Gets the logs management page item.
        /// </summary>
        /// <value>The logs management page item.</value>
        protected DataModel.MasterPageItem LogsManagementPageItem => new DataModel.MasterPageItem()
        {
            Title = ApplicaStrings.LogFeatureUnitData,
            IsEnabled = true,
            IconSource = Constants.MENU_DATA_ICON,
            ProduceTargetViewModel = () =>
            {
                var vm = IoC.Instance.Resolve<LogManagementViewModel>();
                vm.ShowInChildPage = false;
                return vm;
            },
        };

        /// <summary>
        /// Gets the manual page item.
        /// </summary>
        /// <value>The manual page item.</value>
        protected DataModel.MasterPageItem ManualPageItem => new DataModel.MasterPageItem()
        {
            Title = ApplicaStrings.Manuals,
            IsEnabled = true,
            IconSource = Constants.MENU_DOCUMENTS_ICON,
            ProduceTargetViewModel = () =>
            {
                var vm = IoC.Instance.Resolve<ManualsListViewModel>();
                // The title is set here so the manuals list shows the menu label when opened from
                // the menu.
                vm.PageTitle = ApplicaStrings.Manuals;
                vm.ShowInChildPage = false;
                return vm;
            },
        };

        /// <summary>
        /// Gets the info page item.
        /// </summary>
        /// <value>The info page item.</value>
        protected DataModel.MasterPageItem InfoPageItem => new DataModel.MasterPageItem()
        {
            Title = ApplicaStrings.Info,
            IconSource = Constants.MENU_INFO_ICON,
            IsEnabled = true,
            ProduceTargetViewModel = () =>
            {
                var vm = IoC.Instance.Resolve<InfoViewModel>();
                vm.ShowInChildPage = false;
                return vm;
            },
        };

        /// <summary>
        /// Gets the disconnect page item.
        /// </summary>
        /// <value>The disconnect page item.</value>
        protected DataModel.MasterPageItem DisconnectPageItem => new DataModel.MasterPageItem()
        {
            Title = ApplicaStrings.Disconnect,
            IconSource = Constants.MENU_DISCONNECT_ICON,
            IsEnabled = true,
            ProduceTargetViewModel = () =>
            {
                // ShowInChildPage is left at whatever the resolved instance carries.
                var vm = IoC.Instance.Resolve<LogoutViewModel>();
                return vm;
            }
        };

        protected DataModel.MasterPageItem ChangeDevicePageItem => new DataModel.MasterPageItem()
        {
            Title = ApplicaStrings.Disconnect,
            IconSource = Constants.MENU_DISCONNECT_ICON,
            IsEnabled = true,
            ProduceTargetViewModel = () =>
            {
                var vm = IoC.Instance.Resolve<ChangeDeviceViewModel>();
                // Unlike the other entries, this one opens as a child page.
                vm.ShowInChildPage = true;
                return vm;
            }
        };

        protected DataModel.MasterPageItem NewsPageItem
        {
            get
            {
                // Read again on every access. The badge is recomputed from the registry each time
                // the item list is rebuilt, so a change to the last-read keys shows only after the
                // next rebuild.
                var rs = IoC.Instance.Resolve<IRegistryService>();
                var cachedNews = NewsViewModel.ParseCachedNewsFeed(rs);
                var cachedBroadcast = NewsViewModel.ParseCachedNewsFeedBroadcast(rs);
                // A missing key yields 0. Any cached feed whose LastUpdate is non-zero then shows
                // the badge until a read date is stored. For example, LastUpdate 5 against a
                // stored 0 gives HasBadge true.
                rs.TryGetValue("NewsFeedLastReadDate", out ulong lastReadDate, 0);
                rs.TryGetValue("NewsFeedBroadcastLastReadDate", out ulong lastReadBroadcastDate, 0);
                // The badge is set when either feed exists and its LastUpdate differs from its own
                // last-read value. Differing is enough, so an older cached date also shows the
                // badge.
                var item = new DataModel.MasterPageItem()
                {
                    Title = ApplicaStrings.News,
                    IconSource = Constants.MENU_NEWS_ICON,
                    IsEnabled = true,
                    HasBadge = (cachedNews != null && cachedNews?.LastUpdate != lastReadDate) || (cachedBroadcast != null && cachedBroadcast.LastUpdate != lastReadBroadcastDate)
                };
                item.ProduceTargetViewModel = () =>
                {
                    var vm = IoC.Instance.Resolve<NewsViewModel>();
                    vm.ShowInChildPage = false;
                    return vm;
                };
                return item;
            }
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="ObvaVex.Commissioning.Mobile.UI.ViewModels.MasterPageViewModel"/> class.
        /// </summary>
        public MasterPageViewModel()
        {
            // Load, disconnect and news changes rebuild the item list; the title events refresh
            // only the header text.
            MobileWorkspace.LoadCompleted += MobileWorkspace_LoadCompleted;
            MobileWorkspace.Disconnected += MobileWorkspace_Disconnected;
            MobileWorkspace.MenuTitleChanged += MobileWorkspace_TitleChanged;
            MobileWorkspace.MenuSubTitleChanged += MobileWorkspace_SubTitleChanged;
            MobileWorkspace.HasNewsChanged += MobileWorkspace_HasNewsChanged;
        }

        /// <summary>
        /// Finalizes an instance of the <see cref="ObvaVex.Commissioning.Mobile.UI.ViewModels.MasterPageViewModel"/> class.
        /// </summary>
        ~MasterPageViewModel()
        {
            // Detaches the same five handlers attached in the constructor.
            MobileWorkspace.LoadCompleted -= MobileWorkspace_LoadCompleted;
            MobileWorkspace.Disconnected -= MobileWorkspace_Disconnected;
            MobileWorkspace.MenuTitleChanged -= MobileWorkspace_TitleChanged;
            MobileWorkspace.MenuSubTitleChanged -= MobileWorkspace_SubTitleChanged;
            MobileWorkspace.HasNewsChanged -= MobileWorkspace_HasNewsChanged;
        }

        /// <summary>
        /// Builds the master page items.
        /// </summary>
        /// <returns>The master page items.</returns>
        protected IEnumerable<DataModel.MasterPageItem> BuildMasterPageItems()
        {
            // A new list with new item instances is built on every call, because each item
            // property constructs a fresh MasterPageItem. Items from an earlier read are never the
            // same objects.
            var masterPageItemList = new List<DataModel.MasterPageItem>();
            if (MobileWorkspace.DataLoaded)
            {
                // Bluetooth connections get the change-device entry in place of disconnect. Both
                // carry the same title and icon, so only the target view model differs.
                if (MobileWorkspace.ConnectionType == ConnectionType.Bluetooth)
                {
                    masterPageItemList.Add(ChangeDevicePageItem);
                }
                else
                {
                    masterPageItemList.Add(DisconnectPageItem);
                }

                // This reduces to "dynamic UI is available, or parameter support is off". A loaded
                // workspace with parameter support disabled therefore always gets the wizard
                // entry, even without dynamic UI.
                if (MobileWorkspace.IsDynamicUIAvailable || (!ApplicationConstants.ParametersSupport && !MobileWorkspace.IsDynamicUIAvailable))
                {
                    masterPageItemList.Add(DynamicPageItem);
                }

                if (ApplicationConstants.ParametersSupport)
                {
                    masterPageItemList.Add(ParameterListPageItem);
                }

                if (ApplicationConstants.AlarmsSupport)
                {
                    // Alarms appear in two cases. The first needs workspace alarms plus at least
                    // one watched profile parameter marked Alarm, Warning or Fault. The second
                    // needs any of: legacy alarm names, OS alarms in the commissioning info, or a
                    // watched ResponseAlarm parameter.
                    if(MobileWorkspace.Workspace.Alarms?.Count > 0 && MobileWorkspace.ActiveProfile.Parameters.Any(p => (p.HasAttribute(ParameterAttributes.Alarm) || p.HasAttribute(ParameterAttributes.Warning) || p.HasAttribute(ParameterAttributes.Fault)) && p.Watch != null)
                        || (MobileWorkspace.LegacyAlarmsName?.Count > 0 || MobileWorkspace.CurrentCommissioningInfo?.AlarmsOS?.Length > 0 || MobileWorkspace.Workspace.Parameters.Any(p => p.HasAttribute(ParameterAttributes.ResponseAlarm) && p.Watch != null)))
                    {
                        masterPageItemList.Add(AlarmsPageItem);
                    }
                }

                // The data-log entry depends only on the workspace's per-device check, not on an
                // application constant.
                if (MobileWorkspace.ShouldShowDataForCurrentDevice())
                {
                    masterPageItemList.Add(LogsManagementPageItem);
                }

                if (ApplicationConstants.ConfigurationsSupport)
                {
                    // One entry covers both configuration and clone availability.
                    if (MobileWorkspace.IsConfigurationAvailable || MobileWorkspace.IsCloneAvailable)
                    {
                        masterPageItemList.Add(ConfigurationPageItem);
                    }
                }

                if (MobileWorkspace.IsManualAvailable)
                {
                    masterPageItemList.Add(ManualPageItem);
                }
            }
            else
            {
                // Before data is loaded, the menu starts with connect and optionally share. None
                // of the device-dependent entries can appear in this state.
                masterPageItemList.Add(ConnectPageItem);

                if (ApplicationConstants.ShareSupport)
                {
                    masterPageItemList.Add(ShareConfigurationPageItem);
                }
            }

            // These four entries are added in both states, always last and always in this order.
            masterPageItemList.Add(PacketsManagerPageItem);
            masterPageItemList.Add(NewsPageItem);
            masterPageItemList.Add(SettingsPageItem);
            masterPageItemList.Add(InfoPageItem);

            return masterPageItemList;
        }

        /// <summary>
        /// Gets or sets the get home view model type.
        /// </summary>
        /// <value>The get home view model type.</value>
        public static Func<Type> GetHomeViewModelType { get; set; } = () =>
        {
            var mobileWorkspace = IoC.Instance.Resolve<WorkspaceDesignerViewModel>() as MobileWorkspace;
            if (mobileWorkspace.Wizard != null)
            {
                // The wizard counts as active when the profile holds a boolean parameter with the
                // wizard-status name that is true. A cached ValueUnion is used first; only when
                // there is none is the value read through Watch. A failed read counts as not
                // active.
                var wizardStatusParameter = mobileWorkspace.ActiveProfile?.Parameters?.FirstOrDefault(p => p.Name == mobileWorkspace.Wizard.Global.WizardStatus && p.DataKind.MatchWith(DataKind.DATA_KIND_BOOL) &&
                (p.ValueUnion?.BOOL == true || (p.ValueUnion == null && p.Watch != null && p.Watch.Read(out var v) && v?.BOOL == true)));
                if (wizardStatusParameter != null)
                {
                    // Logged each time the home type resolves to the wizard, so repeated home
                    // navigation logs repeated events.
                    IoC.Instance.Resolve<IFirebaseAnalyticsService>().LogEvent("Action_Wizard");
                    return typeof(WizardViewModel);
                }
            }

            // The stored wizard error is shown only with verbose debug enabled and only when the
            // wizard file exists on disk. Home selection then continues normally.
            if (!string.IsNullOrWhiteSpace(mobileWorkspace.ErrorWizard) && File.Exists(mobileWorkspace.Paths.WizardPath) && mobileWorkspace.PlatformService.IsVerboseDebugEnabled)
            {
                mobileWorkspace.DialogService.ShowMessage(new DialogMessageSettings(mobileWorkspace.ErrorWizard, DialogMessageType.Debug, DialogButton.Ok));
            }

            // Checked after the wizard test, so an active wizard takes precedence over every case
            // below. The NoProfile sentinel is treated the same as no profile.
            if (mobileWorkspace.ActiveProfile == null || mobileWorkspace.ActiveProfile == WorkspaceManagerViewModel.NoProfile)
            {
                if (LandingViewModel.ShowLanding)
                {
                    return typeof(LandingViewModel);
                }
                else
                {
                    return typeof(ConnectionViewModel);
                }
            }
            else if (mobileWorkspace.IsDynamicUIAvailable)
            {
                // LoadingUI stands in until the first monitoring pass completes. After that the
                // same call yields DynamicUI.
                if (mobileWorkspace.FirstMonitoringCompleted)
                {
                    return typeof(DynamicUIViewModel);
                }
                else
                {
                    return typeof(LoadingUIViewModel);
                }
            }
            else
            {
                return typeof(VariableListViewModel);
            }
        };

        /// <summary>
        /// Gets or sets the connection view model factory.
        /// </summary>
        /// <value>The connection view model factory.</value>
        public static Func<ConnectionViewModel> ConnectionViewModelFactory { get; set; } = () =>
        {
            var vm = IoC.Instance.Resolve<ConnectionViewModel>();
            vm.ShowInChildPage = false;
            return vm;
        };

        /// <summary>
        /// Gets or sets the home view model factory.
        /// </summary>
        /// <value>The home view model factory.</value>
        public static Func<BaseMobileNavigableViewModel> HomeViewModelFactory { get; set; } = () =>
        {
            // Resolved by runtime type. Whatever GetHomeViewModelType returns must derive from
            // BaseMobileNavigableViewModel.
            var vm = IoC.Instance.Resolve<BaseMobileNavigableViewModel>(GetHomeViewModelType());
            vm.ShowInChildPage = false;
            return vm;
        };

        /// <summary>
        /// Gets or sets the connect page view model factory.
        /// </summary>
        /// <value>The connect page view model factory.</value>
        public static Func<ConnectionViewModel> ConnectPageViewModelFactory { get; set; } = () =>
        {
            var vm = IoC.Instance.Resolve<ConnectionViewModel>();
            vm.ShowInChildPage = false;
            return vm;
        };

        /// <summary>
        /// Sets the dynamic user interface view model factory.
        /// </summary>
        /// <value>The dynamic user interface view model factory.</value>
        public static Func<DynamicUIViewModel> DynamicUIViewModelFactory { get; set; } = () =>
        {
            var vm = IoC.Instance.Resolve<DynamicUIViewModel>();
            vm.ShowInChildPage = false;
            return vm;
        };

        /// <summary>
        /// Sets the parameters list view model factory.
        /// </summary>
        /// <value>The parameters list view model factory.</value>
        public static Func<VariableListViewModel> ParametersListViewModelFactory { get; set; } = () =>
        {
            var vm = IoC.Instance.Resolve<VariableListViewModel>();
            vm.ShowInChildPage = false;
            return vm;
        };

        /// <summary>
        /// Gets or sets the changes list view model factory.
        /// </summary>
        /// <value>The changes list view model factory.</value>
        public static Func<ChangesListViewModel> ChangesListViewModelFactory { get; set; } = () =>
        {
            return IoC.Instance.Resolve<ChangesListViewModel>();
        };

        /// <summary>
        /// Gets or sets the get write parameters view model.
        /// </summary>
        /// <value>The get write parameters view model.</value>
        public static Func<BaseMobileNavigableViewModel> GetWriteParametersViewModel { get; set; } = () =>
        {
            var mw = IoC.Instance.Resolve<WorkspaceDesignerViewModel>();
            // Looks for at least one modified parameter that is not an alarm, status output or
            // hidden kind, i.e. one the user would write.
            if (mw.ActiveProfile.Parameters.Select(param => param.Parameter)
                .Where(param => param != null && param.IsModified
                && !param.Attributes.Contains(ParameterAttributes.Warning)
                && !param.Attributes.Contains(ParameterAttributes.Fault)
                && !param.Attributes.Contains(ParameterAttributes.Alarm)
                && !param.Attributes.Contains(ParameterAttributes.Segregate)
                && !param.Attributes.Contains(ParameterAttributes.NumericalOutput)
                && !param.Attributes.Contains(ParameterAttributes.CRCOutput)
                && !param.Attributes.Contains(ParameterAttributes.NeverShow)
                && !param.Attributes.Contains(ParameterAttributes.HideForWrite)
                && !param.Attributes.Contains(ParameterAttributes.HideForRead)).Count() > 0)
            {
                // This count covers all modified parameters that have a Watch, not just the
                // filtered ones, and skips entries without a parameter. It must exceed one to reach
                // the changes list. For example, two writable changes with only one watched fall
                // through to the NFC popup.
                if (mw.ActiveProfile.Parameters.Count(param => param.Parameter?.IsModified == true && param.Watch != null) > 1)
                {
                    return IoC.Instance.Resolve<ChangesListViewModel>();
                }
            }

            // Also the path taken when nothing writable is modified. Writing then goes through an
            // NFC write request.
            var nfcPopup = IoC.Instance.Resolve<NfcPopupViewModel>();
            nfcPopup.Title = ApplicaStrings.ApproachNFCToWrite;
            nfcPopup.NfcRequest = NfcRequest.Write;
            return nfcPopup;
        };

        /// <summary>
        /// Sets the setup view model factory.
        /// </summary>
        /// <value>The setup view model factory.</value>
        public static Func<SetupViewModel> SetupViewModelFactory { get; set; } = () =>
        {
            var vm = IoC.Instance.Resolve<SetupViewModel>();
            vm.ShowInChildPage = false;
            return vm;
        };

        /// <summary>
        /// Opens the screen of the page item tapped.
        /// </summary>
        /// <param name="masterPageItem">The master page item.</param>
        public void SelectedPageItem(DataModel.MasterPageItem masterPageItem)
        {
            // Each step is null-tolerant. A null item, a null factory or a factory returning null
            // does nothing.
            masterPageItem?.ProduceTargetViewModel?.Invoke()?.Appear();
        }

        /// <summary>
        /// Rebuilds the menu once the workspace has loaded.
        /// </summary>
        /// <param name="sender">Sender.</param>
        void MobileWorkspace_LoadCompleted(object sender, EventArgs e)
        {
            // Rebuilding switches the menu from the disconnected set to the loaded set.
            OnPropertyChanged(nameof(MasterPageItems));
        }

        /// <summary>
        /// Rebuilds the menu once the workspace has disconnected.
        /// </summary>
        /// <param name="sender">Sender.</param>
        void MobileWorkspace_Disconnected(object sender, EventArgs e)
        {
            // Rebuilding returns the menu to connect and the optional share entry.
            OnPropertyChanged(nameof(MasterPageItems));
        }

        /// <summary>
        /// Tells that the title changed.
        /// </summary>
        /// <param name="sender">Sender.</param>
        void MobileWorkspace_TitleChanged(object sender, EventArgs e)
        {
            OnPropertyChanged(nameof(Title));
        }

        /// <summary>
        /// Tells that the subtitle changed.
        /// </summary>
        /// <param name="sender">Sender.</param>
        void MobileWorkspace_SubTitleChanged(object sender, EventArgs e)
        {
            OnPropertyChanged(nameof(Subtitle));
        }

        void MobileWorkspace_HasNewsChanged(object sender, EventArgs e)
        {
            // Rebuilding re-reads the registry, which refreshes the news badge.
            OnPropertyChanged(nameof(MasterPageItems));
        }
    }
}
