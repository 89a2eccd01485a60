using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using ObvaVex.Commissioning.BusinessModels;
using ObvaVex.Commissioning.DataModels;
using ObvaVex.Commissioning.Mobile.Modbus;
using ObvaVex.Commissioning.Mobile.Resources;
using ObvaVex.Commissioning.Mobile.Services.Contracts;
using ObvaVex.Commissioning.Mobile.UI.ViewModels;
using ObvaVex.Commissioning.Mobile.Utils;
using ObvaVex.Utils;

namespace ObvaVex.Commissioning.Mobile.Services
{
    /// <summary>
    /// What the screens ask of the workspace: the filtered parameter list, exports, mail, configurations,
    /// the device's clock and signature, and the cloud token.
    /// </summary>
    public partial class MobileWorkspace
    {
        #region Properties

        /// <summary>
        /// Gets the parameters the list shows.
        /// </summary>
        public BindingList<Parameter> VisibleParameters { get; } = new BindingList<Parameter>();

        /// <summary>
        /// Gets or sets the text the shown parameters' names or descriptions hold.
        /// </summary>
        public string SearchText { get; set; }

        /// <summary>
        /// Gets the tags the parameters can be filtered by: the workspace's profiles.
        /// </summary>
        public List<ParameterTag> AvailableTags { get; } = new List<ParameterTag>();

        /// <summary>
        /// Gets whether there are tags to filter by.
        /// </summary>
        public bool HasAvailableTags => AvailableTags.Count > 0;

        #endregion
        #region Methods

        /// <summary>
        /// Fills the shown parameters: those of the active profile that hold the search text and belong to
        /// an enabled tag's profile (all when no tag is enabled).
        /// </summary>
        public Task ProcessParametersOperation(WorkspaceContext context)
        {
            if (Workspace.Profiles.Count > 1 && AvailableTags.Count == 0)
                AvailableTags.AddRange(Workspace.Profiles.Select(p => new ParameterTag(p.Name)));
            var enabled = AvailableTags.Where(t => t.Enabled).Select(t => t.Name).ToList();
            var shown = ActiveProfile.Parameters.Where(p =>
                (string.IsNullOrEmpty(SearchText) || (p.Name?.IndexOf(SearchText, StringComparison.OrdinalIgnoreCase) >= 0) || (p.Description?.IndexOf(SearchText, StringComparison.OrdinalIgnoreCase) >= 0))
                && (enabled.Count == 0 || Workspace.Profiles.Any(profile => enabled.Contains(profile.Name) && profile.ProfileParameters.Any(pp => pp.Name == p.Name))))
                .ToList();
            VisibleParameters.RaiseListChangedEvents = false;
            VisibleParameters.Clear();
            shown.ForEach(VisibleParameters.Add);
            VisibleParameters.RaiseListChangedEvents = true;
            VisibleParameters.ResetBindings();
            return Task.CompletedTask;
        }

        /// <summary>
        /// Writes the active profile's parameters to a CSV file in the reports folder.
        /// </summary>
        /// <returns>The file's path, or null when it could not be written.</returns>
        public Task<string> ExportParametersList()
        {
            return Task.Run(() =>
            {
                try
                {
                    Directory.CreateDirectory(PersonalPaths.ReportsFolder);
                    string deviceName = !string.IsNullOrWhiteSpace(MenuTitle) ? MenuTitle : ApplicaStrings.NamelessDevice;
                    string date = DateTime.Now.ToString(DateUtils.DateTimeFormat).RemoveInvalidCharacters().Replace(':', '.');
                    string path = PathUtils.Combine(PersonalPaths.ReportsFolder, $"{deviceName.RemoveInvalidCharacters()}_{ApplicaStrings.ParameterList}_{date}.csv".Replace(' ', '_'));
                    CsvUtils.ToCsv(ActiveProfile.Parameters.Select(p => new { p.Name, p.Description, p.Value, Unit = p.UoMSymbol, p.ReadOnly }), path, CsvUtils.GetDefaultConfiguration());
                    return path;
                }
                catch (IOException)
                {
                    return null;
                }
            });
        }

        /// <summary>
        /// Opens a mail draft with files attached.
        /// </summary>
        /// <returns>True once the draft is shown.</returns>
        public Task<bool> SendAttachmentsViaMail(string subject, string[] files, string body = null, bool isHtml = false, string[] to = null)
        {
            IoC.Instance.Resolve<IMailSender>().ShowDraft(subject, body ?? string.Empty, isHtml, to ?? new string[0], new string[0], new string[0], files);
            return Task.FromResult(true);
        }

        /// <summary>
        /// Writes the device info rows to a PDF in the reports folder, with the phone's position when the
        /// user shares it.
        /// </summary>
        public Task<(string path, bool positionSet)> ExportDeviceInfo(IList<InfoViewModel.InfoAdapter> deviceInfo) => CreateDeviceInfoContentAsync(deviceInfo);

        /// <summary>
        /// Saves the active profile's writable values as a configuration, and uploads it to the cloud.
        /// </summary>
        public void SaveCloudConfigurationRequest(string name)
        {
            var data = new ConfigurationData { Name = name };
            data.Parameters.AddRange(ActiveProfile.Parameters.Where(p => !p.ReadOnly).Select(p => new Variable { Name = p.Name, Value = p.Value }));
            Directory.CreateDirectory(ConfigurationsFolder);
            string path = PathUtils.Combine(ConfigurationsFolder, name + ".cfg");
            SecuredData<ConfigurationData>.Save(data, path);
            _ = ApplicationUtils.TryUploadFile(path, PathUtils.Combine("configurations", DeviceInfo?.SerialNumber ?? string.Empty, Path.GetFileName(path)));
        }

        /// <summary>
        /// Gets a configuration name that does not exist yet: the device's name and the time.
        /// </summary>
        public override string GenerateDefaultConfigurationName()
        {
            string deviceName = !string.IsNullOrWhiteSpace(MenuTitle) ? MenuTitle : ApplicaStrings.NamelessDevice;
            return $"{deviceName}_{DateTime.Now:yyyyMMdd_HHmmss}".RemoveInvalidCharacters();
        }

        /// <summary>
        /// Determines whether the connected device holds data logs; they are read once for the connection.
        /// </summary>
        public bool ShouldShowDataForCurrentDevice() => CurrentTarget?.OnLine == true && (datalogs ?? ReadDeviceLogsAsync(null).GetAwaiter().GetResult())?.DataLog?.Length > 0;

        /// <summary>
        /// Determines whether a profile holds the device's clock.
        /// </summary>
        public bool CanGetTime(Profile profile) => profile?.Parameters.Any(p => p.Name == ClockParameterName) == true;

        /// <summary>
        /// Gets the device's clock from a profile, or null.
        /// </summary>
        public DateTime? GetDate(Profile profile)
        {
            var clock = profile?.Parameters.FirstOrDefault(p => p.Name == ClockParameterName)?.Value;
            return DateTime.TryParse(clock, CultureInfo.InvariantCulture, DateTimeStyles.None, out var date) ? date : (DateTime?)null;
        }

        /// <summary>
        /// Reads the device's clock through Modbus; null when the device does not answer.
        /// </summary>
        public ModbusDateTimeResponse GetTime(byte slave) => ModbusDateTimeResponse.Read(CurrentTarget?.Master, slave);

        /// <summary>
        /// Determines whether the device's application is signed, and by whom.
        /// </summary>
        public (bool, string) IsSigned()
        {
            if (CurrentTarget?.OnLine != true)
                return (false, null);
            string signature = CurrentTarget.ContainerSignature;
            return signature == "N/A" ? (false, null) : (true, signature);
        }

        /// <summary>
        /// Gets the cloud token, signing in again with the stored account when it has expired; null when
        /// there is none.
        /// </summary>
        public async Task<string> GetToken()
        {
            RegistryService.TryGetValue("ContentToken", out string token);
            if (!string.IsNullOrWhiteSpace(token) && GetJwtExpirationDate(token) > DateTime.UtcNow)
                return token;
            RegistryService.TryGetValue("ContentTenant", out string tenant);
            RegistryService.TryGetValue("ContentUser", out string username);
            RegistryService.TryGetValue("ContentPassword", out string password);
            return string.IsNullOrWhiteSpace(username) ? null : await ArmillaLogin(RegistryService, PlatformService, null, tenant, username, password, false);
        }

        #endregion
    }
}
