using System;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Text;
using System.Threading.Tasks;
using Newtonsoft.Json;
using ObvaVex.Commissioning.Mobile.Utils;

namespace ObvaVex.Commissioning.Mobile.Armilla
{
    /// <summary>
    /// The cloud's sign-in, at "{ArmillaBaseURL}/auth/login" of the settings, and its remote plants API, at
    /// "{TeraBaseURL}/{tenant}/". Each answer's body of the API is a <see cref="CustomResponse{T}"/>; the caller
    /// disposes the response.
    /// </summary>
    public static class ArmillaAPI
    {
        #region Attributes

        private static readonly HttpClient client = new HttpClient();

        #endregion
        #region Methods

        /// <summary>
        /// Signs in to the cloud; the body is {"token": ...} when the cloud accepts the account, else its error.
        /// </summary>
        public static async Task<HttpResponseMessage> Login(string tenant, string username, string password)
        {
            using (var content = new StringContent(JsonConvert.SerializeObject(new { tenant, username, password }), Encoding.UTF8, "application/json"))
                return await client.PostAsync($"{ApplicationSettings.ArmillaBaseURL?.TrimEnd('/')}/auth/login", content);
        }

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
