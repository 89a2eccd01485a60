namespace ObvaVex.Commissioning.Mobile.Services.Contracts
{
    /// <summary>
    /// A position on the Earth, in degrees.
    /// </summary>
    public class GeolocationPosition
    {
        /// <summary>
        /// Class constructor.
        /// </summary>
        public GeolocationPosition(double latitude, double longitude)
        {
            Latitude = latitude;
            Longitude = longitude;
        }

        /// <summary>
        /// Gets the latitude.
        /// </summary>
        public double Latitude { get; }

        /// <summary>
        /// Gets the longitude.
        /// </summary>
        public double Longitude { get; }
    }
}
