namespace ObvaVex.Commissioning.Mobile.UI.ViewModels
{
    /// <summary>
    /// What the NFC popup waits for the phone to do with the device's tag.
    /// </summary>
    public enum NfcRequest
    {
        /// <summary>
        /// Read the device's values.
        /// </summary>
        Read,
        /// <summary>
        /// Write the changed values to the device.
        /// </summary>
        Write,
    }
}
