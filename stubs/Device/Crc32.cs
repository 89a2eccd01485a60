// Stand-in for the controller's communication library: the CRC32 the simulated controller reports.
namespace ObvaVex.Communication
{
    /// <summary>
    /// CRC-32 (IEEE 802.3, reflected polynomial 0xEDB88320), as zip uses: "123456789" gives 0xCBF43926.
    /// </summary>
    internal static class Crc32
    {
        #region [Fields]

        private static readonly uint[] Table = BuildTable();

        #endregion

        #region [Methods]

        /// <summary>
        /// Computes the CRC of some bytes; 0 for null or none.
        /// </summary>
        public static uint Compute(byte[] data)
        {
            if (data == null || data.Length == 0)
            {
                return 0;
            }

            var crc = 0xFFFFFFFFu;
            foreach (var b in data)
            {
                crc = Table[(crc ^ b) & 0xFF] ^ (crc >> 8);
            }

            return ~crc;
        }

        private static uint[] BuildTable()
        {
            var table = new uint[256];
            for (uint i = 0; i < 256; i++)
            {
                var c = i;
                for (var k = 0; k < 8; k++)
                {
                    c = (c & 1) != 0 ? 0xEDB88320u ^ (c >> 1) : c >> 1;
                }

                table[i] = c;
            }

            return table;
        }

        #endregion
    }
}
