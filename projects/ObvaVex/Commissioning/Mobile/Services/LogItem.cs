namespace ObvaVex.Commissioning.Mobile.Services
{
    /// <summary>
    /// One entry of a device log at a timestamp.
    /// </summary>
    public class LogItem
    {
        /// <summary>
        /// The alarm log's <see cref="LogType"/>.
        /// </summary>
        public const int AlarmLog = 0;

        /// <summary>
        /// The event log's <see cref="LogType"/>.
        /// </summary>
        public const int EventLog = 1;

        /// <summary>
        /// The data log's <see cref="LogType"/>.
        /// </summary>
        public const int DataLog = 2;

        /// <summary>
        /// The data-log frames' <see cref="LogType"/>.
        /// </summary>
        public const int FrameLog = 3;

        /// <summary>
        /// Gets or sets which log the entry comes from.
        /// </summary>
        public int LogType { get; set; }

        /// <summary>
        /// Gets or sets the entry's name: the alarm, event or variable.
        /// </summary>
        public string LogName { get; set; }

        /// <summary>
        /// Gets or sets the entry's value as text.
        /// </summary>
        public string Value { get; set; }
    }
}
