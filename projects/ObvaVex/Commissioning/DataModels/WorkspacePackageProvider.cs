using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Threading.Tasks;
using Newtonsoft.Json;
using ObvaVex.CloudServices;
using ObvaVex.Components.Services;
using ObvaVex.Utils;

namespace ObvaVex.Commissioning.DataModels
{
    /// <summary>
    /// The product packages the content manager gives: each one a "package.json" (its version and files)
    /// beside its files, at "{oem}/{product}/{version}/" of the tenant's packages, and kept in the app data
    /// folder as <see cref="WorkspacePathsProvider"/> lays it out.
    /// </summary>
    public static class WorkspacePackageProvider
    {
        #region Nested types

        /// <summary>
        /// The index of the documents of a package, the ".filesInfo.txt" of its documents folder.
        /// </summary>
        public class PacketFileInfoResponse
        {
            /// <summary>Gets or sets the documents.</summary>
            public List<PacketFileInfo> FileListInfo { get; set; } = new List<PacketFileInfo>();

            /// <summary>
            /// One document of the index.
            /// </summary>
            public class PacketFileInfo
            {
                /// <summary>Gets or sets the keywords it is opened by, separated by ','.</summary>
                public string Keywords { get; set; }

                /// <summary>Gets or sets its tags, such as "lang_en", separated by ','.</summary>
                public string Tags { get; set; }

                /// <summary>Gets or sets its path in the documents folder, such as "/manual_en.pdf".</summary>
                public string PacketPath { get; set; }
            }
        }

        /// <summary>
        /// A package as the content manager describes it.
        /// </summary>
        private class PackageInfo
        {
            public int Version { get; set; }
            public List<PackageFile> Files { get; set; } = new List<PackageFile>();
        }

        /// <summary>
        /// A file of a package; a blank target, language or idiom fits every app, language or idiom.
        /// </summary>
        private class PackageFile
        {
            public string Path { get; set; }
            public string Category { get; set; }
            public string Target { get; set; }
            public string Language { get; set; }
            public string Idiom { get; set; }
            public string Keywords { get; set; }
            public string Tags { get; set; }
        }

        #endregion
        #region Methods

        /// <summary>
        /// Gets the packages downloaded from the content manager and kept here.
        /// </summary>
        public static List<WorkspacePathsProvider> GetAllLocalManagedPaths()
        {
            string root = WorkspacePathsProvider.PackagesFolder;
            if (!Directory.Exists(root))
                return new List<WorkspacePathsProvider>();
            return (from oem in Directory.GetDirectories(root)
                    from product in Directory.GetDirectories(oem)
                    from version in Directory.GetDirectories(product)
                    let paths = new WorkspacePathsProvider(Path.GetFileName(oem), Path.GetFileName(product), Path.GetFileName(version))
                    where File.Exists(paths.PackageInfoFilePath)
                    select paths).ToList();
        }

        /// <summary>
        /// Tells whether the content manager has a newer version of a package than the one kept here.
        /// </summary>
        /// <returns>Whether it has, and the content manager's version (0 when it has no such package).</returns>
        public static async Task<(bool, int)> UpdateAvailable(WorkspacePathsProvider paths, string environment, string tenant, string token)
        {
            PackageInfo cloud = await DownloadPackageInfo(paths, environment, tenant, token);
            if (cloud == null)
                return (false, 0);
            return (cloud.Version > (ReadLocalPackageInfo(paths)?.Version ?? 0), cloud.Version);
        }

        /// <summary>
        /// Makes sure the package is kept here in the content manager's version: downloads its files of the
        /// app, categories, languages and idiom, and writes the documents' index. Offline, a package already
        /// kept is left as it is.
        /// </summary>
        /// <param name="operation">Shows the progress and may cancel; may be null.</param>
        /// <param name="forceDownload">True downloads the package even when the same version is kept.</param>
        /// <param name="idiom">"mobile" or "tablet".</param>
        /// <param name="categoryTarget">The app the files are for.</param>
        /// <param name="categories">The categories to download; null for all.</param>
        /// <param name="languages">The languages to download; null for all.</param>
        /// <returns>True when the package is kept here.</returns>
        public static async Task<bool> EnsureWorkspacePackage(IPlatformService platformService, WorkspacePathsProvider paths, LoadingOperation operation, bool forceDownload,
            string idiom, string categoryTarget, string[] categories, string[] languages, string environment, string tenant, string token)
        {
            PackageInfo local = ReadLocalPackageInfo(paths);
            PackageInfo cloud = await platformService.IsConnectedAsync() ? await DownloadPackageInfo(paths, environment, tenant, token) : null;
            if (cloud == null)
                return local != null;
            if (!forceDownload && local != null && local.Version >= cloud.Version)
                return true;

            List<PackageFile> files = cloud.Files.Where(f => (categories == null || categories.Contains(f.Category)) && (string.IsNullOrWhiteSpace(f.Target) || f.Target == categoryTarget)
                && (string.IsNullOrWhiteSpace(f.Language) || languages == null || languages.Contains(f.Language)) && (string.IsNullOrWhiteSpace(f.Idiom) || f.Idiom == idiom)).ToList();
            // Downloaded beside the kept package, which is replaced only once every file has come.
            string download = paths.RootFolder + ".download";
            if (Directory.Exists(download))
                Directory.Delete(download, true);
            for (int i = 0; i < files.Count; i++)
            {
                if (operation?.IsCanceled == true)
                    return local != null;
                operation?.UpdateProgress(i, files.Count);
                using (HttpResponseMessage response = await ContentManagerApi.PackageDownload(PackagePath(paths, files[i].Path), environment, tenant, token))
                {
                    if (response.StatusCode != HttpStatusCode.OK)
                        return local != null;
                    string target = PathUtils.Combine(download, files[i].Path.TrimStart('/'));
                    Directory.CreateDirectory(Path.GetDirectoryName(target));
                    File.WriteAllBytes(target, await response.Content.ReadAsByteArrayAsync());
                }
            }

            // The documents' index lists each document by its path in the documents folder.
            string documents = Path.GetFileName(paths.DocumentsFolder) + "/";
            var index = new PacketFileInfoResponse();
            foreach (PackageFile file in files.Where(f => f.Path.TrimStart('/').StartsWith(documents)))
                index.FileListInfo.Add(new PacketFileInfoResponse.PacketFileInfo { Keywords = file.Keywords, Tags = file.Tags, PacketPath = file.Path.TrimStart('/').Substring(documents.Length - 1) });
            Directory.CreateDirectory(PathUtils.Combine(download, documents));
            File.WriteAllText(PathUtils.Combine(download, documents, ".filesInfo.txt"), JsonConvert.SerializeObject(index));
            File.WriteAllText(PathUtils.Combine(download, Path.GetFileName(paths.PackageInfoFilePath)), JsonConvert.SerializeObject(cloud));

            if (Directory.Exists(paths.RootFolder))
                Directory.Delete(paths.RootFolder, true);
            Directory.Move(download, paths.RootFolder);
            operation?.UpdateProgress(files.Count, files.Count);
            return true;
        }

        /// <summary>
        /// Gets the content manager's description of a package; null when it has none.
        /// </summary>
        private static async Task<PackageInfo> DownloadPackageInfo(WorkspacePathsProvider paths, string environment, string tenant, string token)
        {
            using (HttpResponseMessage response = await ContentManagerApi.PackageDownload(PackagePath(paths, "package.json"), environment, tenant, token))
                return response.StatusCode == HttpStatusCode.OK ? JsonConvert.DeserializeObject<PackageInfo>(await response.Content.ReadAsStringAsync()) : null;
        }

        /// <summary>
        /// Gets the description of the package kept here; null when none is kept.
        /// </summary>
        private static PackageInfo ReadLocalPackageInfo(WorkspacePathsProvider paths)
        {
            return File.Exists(paths.PackageInfoFilePath) ? JsonConvert.DeserializeObject<PackageInfo>(File.ReadAllText(paths.PackageInfoFilePath)) : null;
        }

        /// <summary>
        /// Gets the path of a file of the package among the tenant's packages.
        /// </summary>
        private static string PackagePath(WorkspacePathsProvider paths, string file) => string.Join("/", paths.OemId, paths.ProductId, paths.ProjectVersion, file.TrimStart('/'));

        #endregion
    }
}
