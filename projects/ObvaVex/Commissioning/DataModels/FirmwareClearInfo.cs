using ObvaVex.Targeting;

namespace ObvaVex.Commissioning.DataModels
{
    /// <summary>
    /// What a firmware update clears: the device's parameters and those whose values are kept.
    /// </summary>
    public class FirmwareClearInfo
    {
        /// <summary>
        /// Gets or sets all the parameters.
        /// </summary>
        public ParameterInfo[] Parameters { get; set; }

        /// <summary>
        /// Gets or sets the parameters whose values are kept.
        /// </summary>
        public ParameterInfo[] KeptParameters { get; set; }
    }
}
