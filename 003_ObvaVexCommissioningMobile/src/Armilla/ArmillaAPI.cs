using System;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Threading.Tasks;
using ObvaVex.Commissioning.Mobile.Utils;

namespace ObvaVex.Commissioning.Mobile.Armilla
{
    /// <summary>
    /// The cloud's remote plants API, at "{TeraBaseURL}/{tenant}/" of the settings. Each answer's body is a
    /// <see cref="CustomResponse{T}"/>; the caller disposes the response.
    /// </summary>
    public static class ArmillaAPI
    {
        #region Attributes

        private static readonly HttpClient client = new HttpClient();

        #endregion
        #region Methods

        /// <summary>
        /// Gets the tenant's plants, as <see cref="Plant"/>s.
        /// </summary>
        public static Task<HttpResponseMessage> GetTeraPlants(string token, string tenant) => Get(token, tenant, "plants");

        /// <summary>
        /// Gets the devices of a plant, as <see cref="Device"/>s.
        /// </summary>
        public static Task<HttpResponseMessage> GetDevices(string token, string tenant, string plantId) => Get(token, tenant, "plants", plantId, "devices");

        /// <summary>
        /// Gets the models of a device, as <see cref="Model"/>s.
        /// </summary>
        public static Task<HttpResponseMessage> GetModels(string token, string tenant, string plantId, string deviceId) => Get(token, tenant, "plants", plantId, "devices", deviceId, "models");

        /// <summary>
        /// Gets the metrics of a device, as <see cref="Metric"/>s.
        /// </summary>
        public static Task<HttpResponseMessage> GetMetrics(string token, string tenant, string plantId, string deviceId) => Get(token, tenant, "plants", plantId, "devices", deviceId, "metrics");

        /// <summary>
        /// Asks for a resource of the tenant, signed in with the token.
        /// </summary>
        private static async Task<HttpResponseMessage> Get(string token, string tenant, params string[] path)
        {
            string url = $"{ApplicationSettings.TeraBaseURL?.TrimEnd('/')}/{Uri.EscapeDataString(tenant ?? string.Empty)}/{string.Join("/", Array.ConvertAll(path, Uri.EscapeDataString))}";
            using (var request = new HttpRequestMessage(HttpMethod.Get, url))
            {
                request.Headers.Authorization = new AuthenticationHeaderValue("Bearer", token);
                return await client.SendAsync(request);
            }
        }

        #endregion
    }
}
