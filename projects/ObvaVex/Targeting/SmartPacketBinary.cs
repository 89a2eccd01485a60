namespace ObvaVex.Targeting
{
    /// <summary>
    /// The packages of a <see cref="SmartPacket"/>.
    /// </summary>
    public enum SmartPacketBinary
    {
        Boot,
        Firmware,
        Application,
    }

    /// <summary>
    /// A package of a <see cref="SmartPacket"/>.
    /// </summary>
    public readonly struct SmartPacketBinaryInfo
    {
        /// <summary>
        /// Class constructor.
        /// </summary>
        public SmartPacketBinaryInfo(uint version, byte[] data)
        {
            Version = version;
            Data = data;
        }

        /// <summary>
        /// Gets the version; 0 for an application, whose version is its project's.
        /// </summary>
        public uint Version { get; }

        /// <summary>
        /// Gets the bytes to download.
        /// </summary>
        public byte[] Data { get; }
    }
}
