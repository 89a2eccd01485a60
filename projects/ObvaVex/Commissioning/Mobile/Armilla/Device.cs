namespace ObvaVex.Commissioning.Mobile.Armilla
{
    /// <summary>
    /// A device of a plant.
    /// </summary>
    public class Device
    {
        /// <summary>Gets or sets the device's id.</summary>
        public string ID { get; set; }

        /// <summary>Gets or sets whether the device does not reach the cloud now.</summary>
        public bool IsOffline { get; set; }

        /// <summary>Gets or sets the id of the device's OEM.</summary>
        public string OemId { get; set; }

        /// <summary>Gets or sets the device's machine code.</summary>
        public string MachineCode { get; set; }

        /// <summary>Gets or sets the OEM id that overrides <see cref="OemId"/>; blank when none does.</summary>
        public string OvOemId { get; set; }

        /// <summary>Gets or sets the machine code that goes with <see cref="OvOemId"/>.</summary>
        public string OvMachineCode { get; set; }
    }
}
