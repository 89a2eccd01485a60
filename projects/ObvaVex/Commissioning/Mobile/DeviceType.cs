namespace ObvaVex.Commissioning.Mobile
{
    /// <summary>
    /// The generation of the connected device.
    /// </summary>
    public enum DeviceType
    {
        /// <summary>Not known, or not a legacy device: a remote device is of this kind.</summary>
        UNKNOWN,
        /// <summary>A legacy device of the first generation.</summary>
        Legacy1,
        /// <summary>A legacy device of the second generation (iM).</summary>
        Legacy2_iM,
    }
}
