/*
 * Presents one TimestampGroup as a list of its log items for a grouped section, with the group's
 * timestamp and description for the header.
 */
using ObvaVex.Commissioning.Mobile.Services;
using ObvaVex.Commissioning.Utils;
using System;
using System.Collections.Generic;

namespace ObvaVex.Commissioning.Mobile.UI.ViewModels
{
    public class TimestampGroupViewModel : List<LogItem>
    {
        private TimestampGroup timestampLogSamples;
        public TimestampGroupViewModel(TimestampGroup logSamples)
        {
            // The logs are copied in once here, while the timestamp and description are read from
            // the group each time they are accessed.
            AddRange(logSamples.AssociatedLogs);
            timestampLogSamples = logSamples;
        }

        /// <summary>
        /// The timestamp is formatted in local time; without a group, this yields an empty string.
        /// </summary>
        public string TimestampString => timestampLogSamples?.Timestamp.ToLocalTime().ToString(DateUtils.DateTimeFormat) ?? string.Empty;
        public string ElementDescription => timestampLogSamples?.LogDescription;
        public DateTime? TimeStamp => timestampLogSamples?.Timestamp;
    }
}
