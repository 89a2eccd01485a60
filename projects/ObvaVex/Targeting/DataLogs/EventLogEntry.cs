using System;

namespace ObvaVex.Targeting.DataLogs
{
    /// <summary>
    /// One event of the device's event log. Event types: 0 alarm off, 1 alarm on, 2 alarm on again (repeated),
    /// 3 power on, 4 alarm acknowledged, 5 parameter changed, 6 clock set.
    /// </summary>
    public class EventLogEntry
    {
        /// <summary>
        /// Gets or sets when the event happened (UTC).
        /// </summary>
        public DateTime TimeStamp { get; set; }

        /// <summary>
        /// Gets or sets the event type.
        /// </summary>
        public int EventType { get; set; }

        /// <summary>
        /// Gets or sets the id the event refers to (the alarm's id for alarm events).
        /// </summary>
        public int ID { get; set; }
    }
}
