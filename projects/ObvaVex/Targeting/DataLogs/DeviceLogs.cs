using ObvaVex.Commissioning.BusinessModels;

namespace ObvaVex.Targeting.DataLogs
{
    /// <summary>
    /// The logs read from a device: its alarm log, data log, event log and data-log frames.
    /// </summary>
    public class DeviceLogs
    {
        /// <summary>
        /// Gets or sets whether the logs were read.
        /// </summary>
        public bool IsValid { get; set; }

        /// <summary>
        /// Gets or sets the alarm log.
        /// </summary>
        public Alarm[] AlarmLog { get; set; }

        /// <summary>
        /// Gets or sets the data log.
        /// </summary>
        public DataLogEntry[] DataLog { get; set; }

        /// <summary>
        /// Gets or sets the event log, whose alarm events the alarm lists show.
        /// </summary>
        public EventLogEntry[] Alarms { get; set; }

        /// <summary>
        /// Gets or sets the data-log frames.
        /// </summary>
        public FrameLogEntry[] Frames { get; set; }
    }
}
