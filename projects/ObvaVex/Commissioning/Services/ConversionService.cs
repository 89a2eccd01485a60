using System.Collections.Generic;

namespace ObvaVex.Commissioning.Services
{
    /// <summary>
    /// The unit-of-measure zones values can be shown in, and the one chosen for the whole program.
    /// </summary>
    public class ConversionService
    {
        private static readonly List<Zone> Zones = new List<Zone> { new Zone("SI"), new Zone("US") };
        private static Zone conversionZone = Zones[0];

        /// <summary>
        /// Gets the zones.
        /// </summary>
        public IList<Zone> AvailableZones => Zones;

        /// <summary>
        /// Gets or sets the zone values are shown in.
        /// </summary>
        public Zone ConversionZone { get => conversionZone; set => conversionZone = value; }
    }

    /// <summary>
    /// A unit-of-measure zone, such as the metric units.
    /// </summary>
    public class Zone
    {
        /// <summary>
        /// Class constructor.
        /// </summary>
        public Zone(string id)
        {
            Id = id;
        }

        /// <summary>
        /// Gets the id stored in the settings.
        /// </summary>
        public string Id { get; }
    }
}
