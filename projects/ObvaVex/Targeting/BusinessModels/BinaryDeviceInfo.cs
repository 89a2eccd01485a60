namespace ObvaVex.Targeting.BusinessModels
{
    /// <summary>
    /// The device-information block a device reports.
    /// </summary>
    public class BinaryDeviceInfo
    {
        /// <summary>
        /// Class constructor.
        /// </summary>
        public BinaryDeviceInfo(byte[] data)
        {
            Data = data;
        }

        /// <summary>
        /// Gets the block's content.
        /// </summary>
        public byte[] Data { get; }
    }
}
