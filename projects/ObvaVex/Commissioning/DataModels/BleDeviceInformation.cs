namespace ObvaVex.Commissioning.DataModels
{
    /// <summary>
    /// The Device Information service a Bluetooth device reports.
    /// </summary>
    public class BleDeviceInformation
    {
        /// <summary>
        /// Gets or sets the manufacturer's name.
        /// </summary>
        public string ManufacturerNameString { get; set; }

        /// <summary>
        /// Gets or sets the model number.
        /// </summary>
        public string ModelNumberString { get; set; }

        /// <summary>
        /// Gets or sets the serial number.
        /// </summary>
        public string SerialNumberString { get; set; }

        /// <summary>
        /// Gets or sets the hardware revision.
        /// </summary>
        public string HardwareRevisionString { get; set; }

        /// <summary>
        /// Gets or sets the firmware revision.
        /// </summary>
        public string FirmwareRevisionString { get; set; }
    }
}
