namespace ObvaVex.Commissioning.DataModels
{
    /// <summary>
    /// The identity and versions the connected device reports.
    /// </summary>
    public class DeviceInformation
    {
        /// <summary>
        /// Gets or sets the serial number.
        /// </summary>
        public string SerialNumber { get; set; }

        /// <summary>
        /// Gets or sets the bootloader's version.
        /// </summary>
        public string BootloaderVersion { get; set; }

        /// <summary>
        /// Gets or sets the firmware's version.
        /// </summary>
        public string FirmwareVersion { get; set; }
    }
}
