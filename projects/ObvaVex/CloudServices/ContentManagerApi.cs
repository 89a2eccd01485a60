using System;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Threading;
using System.Threading.Tasks;
using ObvaVex.Commissioning.Mobile.Utils;

namespace ObvaVex.CloudServices
{
    /// <summary>
    /// The cloud's content manager, at "{ArmillaBaseURL}/content/{tenant}/" of the settings: the extra files
    /// (logs the app uploads, feeds it reads) and the product packages. The caller disposes each response.
    /// </summary>
    public static class ContentManagerApi
    {
        #region Attributes

        private static readonly HttpClient client = new HttpClient { Timeout = Timeout.InfiniteTimeSpan };

        #endregion
        #region Methods

        /// <summary>
        /// Uploads a file to the tenant's extra files. The answer's body is an <see cref="ExtraUploadResponse"/>.
        /// </summary>
        /// <param name="filePath">The file to upload.</param>
        /// <param name="destinationPath">Where it goes among the extra files, such as "crash-logs/a/x.txt".</param>
        public static async Task<HttpResponseMessage> ExtraUpload(string filePath, string destinationPath, string tenant)
        {
            using (FileStream file = File.OpenRead(filePath))
            using (var content = new StreamContent(file))
            {
                content.Headers.ContentType = new MediaTypeHeaderValue("application/octet-stream");
                return await client.PostAsync(Url(tenant, "extra", destinationPath), content);
            }
        }

        /// <summary>
        /// Downloads one of the tenant's extra files, such as "feed/App-Android.txt".
        /// </summary>
        /// <param name="timeoutMs">How long to wait for the answer, in milliseconds.</param>
        public static async Task<HttpResponseMessage> ExtraDownload(string path, string tenant, int timeoutMs)
        {
            using (var cancel = new CancellationTokenSource(timeoutMs))
                return await client.GetAsync(Url(tenant, "extra", path), cancel.Token);
        }

        /// <summary>
        /// Downloads a file of the tenant's product packages, such as "oem/product/1.0/package.json".
        /// </summary>
        /// <param name="environment">The content manager's environment the package is taken from.</param>
        /// <param name="token">The sign-in token.</param>
        public static async Task<HttpResponseMessage> PackageDownload(string path, string environment, string tenant, string token)
        {
            using (var request = new HttpRequestMessage(HttpMethod.Get, Url(tenant, "packages", path) + "?environment=" + Uri.EscapeDataString(environment ?? string.Empty)))
            {
                request.Headers.Authorization = new AuthenticationHeaderValue("Bearer", token);
                return await client.SendAsync(request, HttpCompletionOption.ResponseContentRead);
            }
        }

        /// <summary>
        /// Gets the address of a file of the tenant, each part of its path escaped.
        /// </summary>
        private static string Url(string tenant, string area, string path)
        {
            string escaped = string.Join("/", path.Replace('\\', '/').Split('/').Where(p => p.Length > 0).Select(Uri.EscapeDataString));
            return $"{ApplicationSettings.ArmillaBaseURL?.TrimEnd('/')}/content/{Uri.EscapeDataString(tenant ?? string.Empty)}/{area}/{escaped}";
        }

        #endregion
    }
}
