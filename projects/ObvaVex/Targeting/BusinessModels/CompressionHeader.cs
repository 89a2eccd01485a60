using System;
using System.IO;
using System.IO.Compression;
using System.IO.Hashing;
using System.Linq;

namespace ObvaVex.Targeting.BusinessModels
{
    /// <summary>
    /// The 40-byte header of a compressed block: the magic "CMPZ", the content's Guid, the compressed
    /// size, the payload's size and CRC-32, and 8 reserved bytes, numbers little-endian; the payload
    /// follows, deflated.
    /// </summary>
    public class CompressionHeader
    {
        #region Constants

        /// <summary>
        /// The size of the header.
        /// </summary>
        public const int Size = 40;

        private static readonly byte[] Magic = { (byte)'C', (byte)'M', (byte)'P', (byte)'Z' };

        #endregion
        #region Properties

        /// <summary>
        /// Gets the id of the content.
        /// </summary>
        public Guid Guid { get; private set; }

        /// <summary>
        /// Gets the size of the deflated payload.
        /// </summary>
        public uint SizeCompressed { get; private set; }

        /// <summary>
        /// Gets the size of the payload.
        /// </summary>
        public uint SizePayload { get; private set; }

        /// <summary>
        /// Gets the CRC-32 of the payload.
        /// </summary>
        public uint CrcPayload { get; private set; }

        #endregion
        #region Methods

        /// <summary>
        /// Reads a header; null when the bytes do not start with one.
        /// </summary>
        public static CompressionHeader Parse(byte[] data)
        {
            if (data == null || data.Length < Size || !data.Take(Magic.Length).SequenceEqual(Magic))
                return null;
            return new CompressionHeader
            {
                Guid = new Guid(data.Skip(4).Take(16).ToArray()),
                SizeCompressed = BitConverter.ToUInt32(data, 20),
                SizePayload = BitConverter.ToUInt32(data, 24),
                CrcPayload = BitConverter.ToUInt32(data, 28),
            };
        }

        /// <summary>
        /// Gets the payload of a whole block, header included; null when the block is not whole or its
        /// payload does not match the header's size and CRC.
        /// </summary>
        public static byte[] Decompress(byte[] block)
        {
            var header = Parse(block);
            if (header == null || block.Length < Size + header.SizeCompressed)
                return null;
            try
            {
                using (var input = new DeflateStream(new MemoryStream(block, Size, (int)header.SizeCompressed), CompressionMode.Decompress))
                using (var output = new MemoryStream())
                {
                    input.CopyTo(output);
                    var payload = output.ToArray();
                    return payload.Length == header.SizePayload && Crc32.HashToUInt32(payload) == header.CrcPayload ? payload : null;
                }
            }
            catch (InvalidDataException)
            {
                return null;
            }
        }

        #endregion
    }
}
