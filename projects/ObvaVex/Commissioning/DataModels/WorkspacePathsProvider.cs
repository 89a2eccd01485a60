using ObvaVex.Utils;

namespace ObvaVex.Commissioning.DataModels
{
    /// <summary>
    /// Where the files of one product's package are kept: the package of a project version of a product of
    /// an OEM, under "Packages/{oem}/{product}/{version}" of the app data folder.
    /// </summary>
    public class WorkspacePathsProvider
    {
        #region Constructors

        /// <summary>
        /// Class constructor.
        /// </summary>
        public WorkspacePathsProvider(string oemId, string productId, string projectVersion)
        {
            OemId = oemId;
            ProductId = productId;
            ProjectVersion = projectVersion;
        }

        #endregion
        #region Properties

        /// <summary>
        /// Gets the settings INI file, "ApplicationSettings.ini" in the app data folder.
        /// </summary>
        public static string ApplicationSettingsPath => PathUtils.Combine(CommissioningConstants.ApplicationDataDir, "ApplicationSettings.ini");

        /// <summary>
        /// Gets the folder that holds every package.
        /// </summary>
        public static string PackagesFolder => PathUtils.Combine(CommissioningConstants.ApplicationDataDir, "Packages");

        /// <summary>Gets the OEM's id.</summary>
        public string OemId { get; }

        /// <summary>Gets the product's id.</summary>
        public string ProductId { get; }

        /// <summary>Gets the project version.</summary>
        public string ProjectVersion { get; }

        /// <summary>Gets the package's folder.</summary>
        public string RootFolder => PathUtils.Combine(PackagesFolder, OemId, ProductId, ProjectVersion);

        /// <summary>Gets the product's manifest.</summary>
        public string ManifestFilePath => PathUtils.Combine(RootFolder, "manifest.xml");

        /// <summary>Gets the description of the package as the cloud gave it: its version and files.</summary>
        public string PackageInfoFilePath => PathUtils.Combine(RootFolder, "package.json");

        /// <summary>Gets the folder of the documents, with their index ".filesInfo.txt".</summary>
        public string DocumentsFolder => PathUtils.Combine(RootFolder, "Documents");

        /// <summary>Gets the folder of the firmware packs.</summary>
        public string FirmwareFolder => PathUtils.Combine(RootFolder, "Firmware");

        /// <summary>Gets the description of the firmware update.</summary>
        public string FirmwareUpdatePath => PathUtils.Combine(FirmwareFolder, "update.xml");

        /// <summary>Gets the folder of the setup wizard.</summary>
        public string WizardFolder => PathUtils.Combine(RootFolder, "Wizard");

        /// <summary>Gets the setup wizard's pages.</summary>
        public string WizardPath => PathUtils.Combine(WizardFolder, "wizard.xml");

        /// <summary>
        /// Gets the folder of the package's web displays.
        /// </summary>
        public string WebFolder => PathUtils.Combine(RootFolder, "Web");

        #endregion
    }
}
