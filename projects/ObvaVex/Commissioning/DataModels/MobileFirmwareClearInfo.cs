using ObvaVex.Targeting;

namespace ObvaVex.Commissioning.DataModels
{
    /// <summary>
    /// What a firmware update from the phone clears.
    /// </summary>
    public class MobileFirmwareClearInfo : FirmwareClearInfo
    {
        /// <summary>
        /// Class constructor.
        /// </summary>
        /// <param name="parameters">All the parameters.</param>
        /// <param name="keptParameters">The parameters whose values are kept.</param>
        public MobileFirmwareClearInfo(ParameterInfo[] parameters, ParameterInfo[] keptParameters)
        {
            Parameters = parameters;
            KeptParameters = keptParameters;
        }
    }
}
