using System;
using System.Collections.Generic;

namespace ObvaVex.Commissioning.Mobile.Services
{
    /// <summary>
    /// The log entries of a device at one timestamp.
    /// </summary>
    public class LogsForTimestamp
    {
        /// <summary>
        /// Gets or sets the timestamp (UTC).
        /// </summary>
        public DateTime Timestamp { get; set; }

        /// <summary>
        /// Gets or sets the entries.
        /// </summary>
        public IEnumerable<LogItem> AssociatedLogs { get; set; } = new List<LogItem>();
    }
}
