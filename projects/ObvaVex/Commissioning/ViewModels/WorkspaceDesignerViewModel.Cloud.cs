using System;
using System.IdentityModel.Tokens.Jwt;
using System.Net;
using System.Net.Http;
using System.Threading.Tasks;
using Newtonsoft.Json.Linq;
using ObvaVex.Commissioning.DataModels;
using ObvaVex.Commissioning.Mobile;
using ObvaVex.Commissioning.Mobile.Armilla;
using ObvaVex.Commissioning.Mobile.Utils;
using ObvaVex.Components.Services;

namespace ObvaVex.Commissioning.ViewModels
{
    /// <summary>
    /// The workspace's settings, folders and cloud account.
    /// </summary>
    public abstract partial class WorkspaceDesignerViewModel
    {
        #region Attributes

        private IRegistryService registryService;

        #endregion
        #region Properties

        /// <summary>
        /// Gets the app's settings.
        /// </summary>
        public IRegistryService RegistryService => registryService ?? (registryService = IoC.Instance.Resolve<IRegistryService>());

        /// <summary>
        /// Gets or sets the folders of the loaded product's package; null while none is loaded.
        /// </summary>
        public WorkspacePathsProvider Paths { get; protected set; }

        /// <summary>
        /// Gets the folders of the user's own files.
        /// </summary>
        public PersonalPaths PersonalPaths { get; } = new PersonalPaths();

        #endregion
        #region Methods

        /// <summary>
        /// Signs in to the cloud ("{ArmillaBaseURL}/auth/login" of the settings) and keeps the token and the
        /// account in the settings (ContentToken, ContentTenant, ContentUser, ContentPassword), so that an
        /// expired token is renewed with the same account.
        /// </summary>
        /// <param name="operation">Stops the sign-in when canceled; may be null.</param>
        /// <param name="isDefault">Whether the account is the app's own one (ApplicationConstants) rather than the user's.</param>
        /// <returns>The token; null when the cloud cannot be reached or refuses the account.</returns>
        public static async Task<string> ArmillaLogin(IRegistryService registryService, IPlatformService platformService, LoadingOperation operation,
            string tenant, string username, string password, bool isDefault)
        {
            if (!await platformService.IsConnectedAsync() || operation?.IsCanceled == true)
                return null;
            using (HttpResponseMessage response = await ArmillaAPI.Login(tenant, username, password))
            {
                if (response.StatusCode != HttpStatusCode.OK)
                    return null;
                string token = JObject.Parse(await response.Content.ReadAsStringAsync()).Value<string>("token");
                registryService.TrySetValue("ContentToken", token);
                registryService.TrySetValue("ContentTenant", tenant);
                registryService.TrySetValue("ContentUser", username);
                registryService.TrySetValue("ContentPassword", password);
                return token;
            }
        }

        /// <summary>
        /// Gets when a sign-in token expires, in UTC.
        /// </summary>
        public static DateTime GetJwtExpirationDate(string token) => new JwtSecurityTokenHandler().ReadJwtToken(token).ValidTo;

        /// <summary>
        /// Tells whether the product packages are to be updated now without asking: the app allows it, and
        /// the user's choice (AutoPacketUpdate) is always, or Wi-Fi only while the phone is on Wi-Fi.
        /// </summary>
        public static bool IsEnabledAutoPacketUpdate(IRegistryService registryService, IConnectivityProfilesService connectivityService)
        {
            if (!ApplicationConstants.EnableAutoUpdatePackage)
                return false;
            registryService.TryGetValue("AutoPacketUpdate", out AutoUpdatePackageStatus status, ApplicationConstants.AutoUpdatePackageDefaultValue);
            return status == AutoUpdatePackageStatus.Always || (status == AutoUpdatePackageStatus.WiFiOnly && connectivityService.IsOnWiFi);
        }

        /// <summary>
        /// Gets the app whose package files are downloaded: the app's name on the content manager.
        /// </summary>
        public static string CustomGetCategoryTargetToDownload() => ApplicationConstants.ContentManagerApp;

        /// <summary>
        /// Gets the categories of package files downloaded: the manifest, documents, wizard and web displays
        /// (with their data-logs presets), and the firmware when the settings enable firmware updates.
        /// </summary>
        public static string[] CustomGetCategoriesToDownload() => ApplicationSettings.EnableFirmwareUpdate
            ? new[] { "Manifest", "Documents", "Wizard", "Web", "Firmware" }
            : new[] { "Manifest", "Documents", "Wizard", "Web" };

        /// <summary>
        /// Gets the languages of package files downloaded, those the settings enable ("en;it"); null for all.
        /// </summary>
        public static string[] CustomGetLanguagesToDownload() => ApplicationSettings.EnableLanguages?.Split(new[] { ';', ',' }, StringSplitOptions.RemoveEmptyEntries | StringSplitOptions.TrimEntries);

        #endregion
    }
}
