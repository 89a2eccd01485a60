namespace ObvaVex.Commissioning.DataModels
{
    /// <summary>
    /// An alarm the device's application declares: its id in the logs and the name of its parameter.
    /// </summary>
    public class ParametersAlarmInfo
    {
        /// <summary>
        /// Gets or sets the alarm's id.
        /// </summary>
        public int Id { get; set; }

        /// <summary>
        /// Gets or sets the name of the alarm's parameter.
        /// </summary>
        public string Name { get; set; }
    }
}
