// Stand-in for the controller's communication library: Modbus RTU frames, as the controller's Modbus link carries them.
namespace ObvaVex.Communication.Modbus
{
    using System;

    /// <summary>
    /// Modbus RTU frames: slave, function, byte count, data, then the CRC16 (low byte first).
    /// </summary>
    public static class ModbusFrame
    {
        #region [Fields]

        /// <summary>Report slave id (17): the data holds the slave address, then 0xFF when running.</summary>
        public const byte ReportSlaveId = 0x11;

        /// <summary>Read the legacy log (67): the request holds the offset (4 bytes) and the size (2 bytes), big-endian.</summary>
        public const byte ReadLog = 0x43;

        /// <summary>Read the clock (69): the data holds the date and time as ASCII text, "yyyy-MM-ddTHH:mm:ss".</summary>
        public const byte ReadDateTime = 0x45;

        #endregion

        #region [Methods]

        /// <summary>
        /// Builds a frame: slave, function, the byte count of the data, the data and the CRC.
        /// </summary>
        public static byte[] Build(byte slave, byte function, byte[] data)
        {
            data = data ?? Array.Empty<byte>();
            var frame = new byte[data.Length + 5];
            frame[0] = slave;
            frame[1] = function;
            frame[2] = (byte)data.Length;
            Array.Copy(data, 0, frame, 3, data.Length);
            var crc = Crc16(frame, frame.Length - 2);
            frame[frame.Length - 2] = (byte)crc;
            frame[frame.Length - 1] = (byte)(crc >> 8);
            return frame;
        }

        /// <summary>
        /// Checks the CRC of a frame.
        /// </summary>
        public static bool IsValid(byte[] frame)
            => frame != null && frame.Length >= 5 && Crc16(frame, frame.Length - 2) == (frame[frame.Length - 2] | (frame[frame.Length - 1] << 8));

        /// <summary>
        /// Computes the Modbus CRC16 (polynomial 0xA001, start 0xFFFF) of the first bytes of a buffer.
        /// </summary>
        public static ushort Crc16(byte[] buffer, int length)
        {
            var crc = 0xFFFF;
            for (var i = 0; i < length; i++)
            {
                crc ^= buffer[i];
                for (var bit = 0; bit < 8; bit++)
                {
                    crc = (crc & 1) != 0 ? (crc >> 1) ^ 0xA001 : crc >> 1;
                }
            }

            return (ushort)crc;
        }

        #endregion
    }
}
