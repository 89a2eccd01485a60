namespace ObvaVex.Commissioning.BusinessModels
{
    /// <summary>
    /// An alarm of the device, or an event of its alarm log.
    /// </summary>
    public class Alarm
    {
        /// <summary>
        /// Gets or sets the alarm's code (Value) and name.
        /// </summary>
        public Variable Code { get; set; }

        /// <summary>
        /// Gets or sets when it happened: Value as sortable text, ValueUnion.DATE as a date.
        /// </summary>
        public Variable TimeStamp { get; set; }

        /// <summary>
        /// Gets or sets its <see cref="AlarmStatus"/>, in ValueUnion.INT.
        /// </summary>
        public Variable Status { get; set; }
    }
}
