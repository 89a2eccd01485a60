namespace ObvaVex.Commissioning.Mobile
{
    /// <summary>
    /// The names of the log files on the device.
    /// </summary>
    public static class MobilePaths
    {
        /// <summary>The alarm log.</summary>
        public const string AlarmLogFile = "/log/alarms.txt";

        /// <summary>The data log.</summary>
        public const string DataLogBase = "/log/data.txt";

        /// <summary>The event log.</summary>
        public const string EventLogFile = "/log/events.txt";

        /// <summary>The start of the names of the data log frames: frame i is "{DataLogFramesBase}_{i}.txt".</summary>
        public const string DataLogFramesBase = "/log/frames";

        /// <summary>The list of the logged variables, in the device's flash.</summary>
        public const string LogVar = "/log/logvar.bin";
    }
}
