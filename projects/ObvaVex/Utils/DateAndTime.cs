using System;

namespace ObvaVex.Utils
{
    /// <summary>
    /// Dates as seconds since the Unix epoch, the way the devices and the cloud give them.
    /// </summary>
    public static class DateAndTime
    {
        /// <summary>
        /// The first date that can be told: 1 January 1970, 00:00 UTC. A device that has no date gives this one.
        /// </summary>
        public static readonly DateTime MinValue = new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc);

        /// <summary>
        /// Gets the seconds from <see cref="MinValue"/> to a date; a date before it gives 0.
        /// </summary>
        public static ulong ToSeconds(DateTime date)
        {
            double seconds = (date.ToUniversalTime() - MinValue).TotalSeconds;
            return seconds > 0 ? (ulong)seconds : 0;
        }
    }
}
