using System;

namespace ObvaVex.Targeting.DataLogs
{
    /// <summary>
    /// One sample of the device's data log: the raw value of a logged variable at a time.
    /// </summary>
    public class DataLogEntry
    {
        /// <summary>
        /// Gets or sets when the sample was taken (UTC).
        /// </summary>
        public DateTime TimeStamp { get; set; }

        /// <summary>
        /// Gets or sets the logged variable's index in the device's log-variables table.
        /// </summary>
        public int Id { get; set; }

        /// <summary>
        /// Gets or sets the raw value.
        /// </summary>
        public int Value { get; set; }
    }
}
