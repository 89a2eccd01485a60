namespace ObvaVex.Commissioning.DataModels
{
    /// <summary>
    /// How the device's application is reached.
    /// </summary>
    public class CommunicationInfo
    {
        /// <summary>
        /// Gets or sets the device's slave address.
        /// </summary>
        public byte SlaveAddress { get; set; }
    }
}
