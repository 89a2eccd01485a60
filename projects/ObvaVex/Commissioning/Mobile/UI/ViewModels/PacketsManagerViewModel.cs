using System.Collections.Generic;
using System.Threading.Tasks;
using ObvaVex.Commissioning.DataModels;
using ObvaVex.Commissioning.Mobile.Resources;
using ObvaVex.Commissioning.Mobile.Services;
using ObvaVex.Commissioning.Mobile.Utils;
using ObvaVex.Commissioning.Mobile.ViewModels.BaseClasses;
using ObvaVex.Utils;

namespace ObvaVex.Commissioning.Mobile.UI.ViewModels
{
    /// <summary>
    /// The screen of the content packages of the devices, local and in the cloud.
    /// </summary>
    public class PacketsManagerViewModel : BaseMobileNavigableViewModel
    {
        /// <summary>
        /// Class constructor.
        /// </summary>
        public PacketsManagerViewModel()
        {
            PageTitle = ApplicaStrings.PacketsManager;
        }

        /// <summary>
        /// Gets the packages kept on the phone.
        /// </summary>
        public List<PacketAdapter> Packets { get; private set; }

        /// <summary>
        /// Lists the packages when the screen shows.
        /// </summary>
        public override void Initialize()
        {
            base.Initialize();
            _ = TaskUtils.DoAction(Load, nameof(Load));
        }

        /// <summary>
        /// Downloads the cloud's newer version of a package, as the cloud check does, then lists the packages again.
        /// </summary>
        public async Task Update(PacketAdapter packet)
        {
            if (!packet.UpdateAvailable)
                return;
            (string environment, string tenant, string token) = await ApplicationUtils.GetContentAccess();
            await WorkspacePackageProvider.EnsureWorkspacePackage(PlatformService, packet.Paths, null, true, ApplicationUtils.GetDeviceIdiom(), MobileWorkspace.CustomGetCategoryTargetToDownload(),
                MobileWorkspace.CustomGetCategoriesToDownload(), MobileWorkspace.CustomGetLanguagesToDownload(), environment, tenant, token);
            await Load();
        }

        /// <summary>
        /// Lists the packages kept on the phone, each with whether the cloud has a newer version of it.
        /// </summary>
        private async Task Load()
        {
            (string environment, string tenant, string token) = await ApplicationUtils.GetContentAccess();
            var packets = new List<PacketAdapter>();
            foreach (var paths in WorkspacePackageProvider.GetAllLocalManagedPaths())
                packets.Add(new PacketAdapter(paths, (await WorkspacePackageProvider.UpdateAvailable(paths, environment, tenant, token)).Item1));
            Packets = packets;
            OnPropertyChanged(nameof(Packets));
        }

        /// <summary>
        /// A package as the list shows it.
        /// </summary>
        public class PacketAdapter
        {
            /// <summary>
            /// Class constructor.
            /// </summary>
            public PacketAdapter(WorkspacePathsProvider paths, bool updateAvailable)
            {
                Paths = paths;
                UpdateAvailable = updateAvailable;
            }

            /// <summary>Gets the package's paths.</summary>
            public WorkspacePathsProvider Paths { get; }

            /// <summary>Gets whether the cloud has a newer version of the package.</summary>
            public bool UpdateAvailable { get; }

            /// <summary>Gets the product and its version.</summary>
            public string Name => $"{Paths.ProductId} {Paths.ProjectVersion}";

            /// <summary>Gets the text that tells of a newer version, if there is one.</summary>
            public string Update => UpdateAvailable ? ApplicaStrings.UpdateAvailable : null;
        }
    }
}
