using System.Collections.Generic;
using System.Linq;
using System.Threading;
using ObvaVex.Commissioning.BusinessModels;
using ObvaVex.Commissioning.DataModels;
using ObvaVex.Commissioning.Utils;
using ObvaVex.Components.Services;
using ObvaVex.Data.DataModels;
using ObvaVex.Targeting;
using ObvaVex.Targeting.BusinessModels;

namespace ObvaVex.Commissioning.ViewModels
{
    /// <summary>
    /// The session with the device: the link, what the device reports, and the workspace built from it.
    /// </summary>
    public abstract partial class WorkspaceDesignerViewModel
    {
        #region Attributes

        /// <summary>
        /// Whether the device's OEM info was written in this session.
        /// </summary>
        protected bool isOwnInfoTargetOemProgrammed;

        private ConnectionType connectionType;

        #endregion
        #region Properties

        /// <summary>
        /// Gets the device of a local link, or null.
        /// </summary>
        public RuntimeTarget CurrentTarget { get; protected set; }

        /// <summary>
        /// Gets the link to the device; None while disconnected.
        /// </summary>
        public ConnectionType ConnectionType { get => connectionType; protected set => SetProperty(ref connectionType, value); }

        /// <summary>
        /// Gets the identity and versions the device reports, or null.
        /// </summary>
        public DeviceInformation DeviceInfo { get; protected set; }

        /// <summary>
        /// Gets the device's serial number.
        /// </summary>
        public Variable SerialNumber => new Variable { Name = nameof(SerialNumber), Value = DeviceInfo?.SerialNumber };

        /// <summary>
        /// Gets the application running on the device, or null.
        /// </summary>
        public CloudProjectInfo ApplicationInfo { get; protected set; }

        /// <summary>
        /// Gets the workspace: the device's parameters, profiles, alarms and texts.
        /// </summary>
        public Workspace Workspace { get; protected set; } = new Workspace();

        /// <summary>
        /// Gets the commissioning description of the device's parameters and the link to read them.
        /// </summary>
        public CommissioningInfo CurrentCommissioningInfo { get; protected set; } = new CommissioningInfo();

        /// <summary>
        /// Gets the token that cancels the session's reads.
        /// </summary>
        public CancellationToken? Token { get; protected set; }

        /// <summary>
        /// Gets the operation the session's work reports its progress to.
        /// </summary>
        public LoadingOperation LoadingOperation { get; protected set; }

        /// <summary>
        /// Gets the parameter file being edited.
        /// </summary>
        public WorkspaceEditor Editor { get; } = new WorkspaceEditor();

        /// <summary>
        /// Gets the parameter lists the uninstallation keeps or removes.
        /// </summary>
        public IEnumerable<FilteredParameterList> UninstallationState { get; protected set; } = new List<FilteredParameterList>();

        /// <summary>
        /// Gets the languages of the workspace's texts.
        /// </summary>
        public IEnumerable<LanguageInfo> AvailableLanguages => Workspace.Labels?.Languages?.Select(l => new LanguageInfo(l.Name)) ?? Enumerable.Empty<LanguageInfo>();

        /// <summary>
        /// Gets whether the user signed in as a developer.
        /// </summary>
        public bool IsDeveloperUser => RegistryService.TryGetValue("LoggedAsDeveloper", out bool developer, false) && developer;

        #endregion
        #region Methods

        /// <summary>
        /// Gets a configuration name that does not exist yet.
        /// </summary>
        public abstract string GenerateDefaultConfigurationName();

        /// <summary>
        /// Reports an error by its text key, in the diagnostic log.
        /// </summary>
        protected void RaiseTranslatableErrorEvent(ErrorType type, string key) => DebugLogsUtils.WriteLine($"{type}: {key}");

        #endregion
    }
}
