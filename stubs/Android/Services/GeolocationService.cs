// Stand-in for the phone's geolocation: the fix is the host's GEOLOCATION setting, "latitude,longitude";
// without it the phone has no fix.
using System;
using System.Globalization;
using System.Threading.Tasks;
using ObvaVex.Commissioning.Mobile.Services.Contracts;

namespace ObvaVex.Commissioning.Mobile.Droid.Services
{
    /// <summary>
    /// Gives the position set on the host.
    /// </summary>
    public class GeolocationService : IGeolocationService
    {
        /// <inheritdoc />
        public Task<GeolocationPosition> TryGetPositionAsync(int timeout)
        {
            string[] parts = (Environment.GetEnvironmentVariable("GEOLOCATION") ?? string.Empty).Split(',');
            return Task.FromResult(parts.Length == 2 && double.TryParse(parts[0], NumberStyles.Float, CultureInfo.InvariantCulture, out double latitude)
                && double.TryParse(parts[1], NumberStyles.Float, CultureInfo.InvariantCulture, out double longitude) ? new GeolocationPosition(latitude, longitude) : null);
        }
    }
}
