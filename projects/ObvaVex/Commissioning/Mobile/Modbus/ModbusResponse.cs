using System;
using ObvaVex.Communication;
using ObvaVex.Communication.Modbus;

namespace ObvaVex.Commissioning.Mobile.Modbus
{
    /// <summary>
    /// A Modbus response frame: slave, function, byte count, data (from index 3), CRC.
    /// </summary>
    public class ModbusResponse
    {
        #region Constructors

        /// <summary>
        /// Initializes the response from its frame.
        /// </summary>
        public ModbusResponse(byte[] frame) => MessageFrame = new ArraySegment<byte>(frame);

        #endregion
        #region Properties

        /// <summary>
        /// Gets the whole frame.
        /// </summary>
        public ArraySegment<byte> MessageFrame { get; }

        /// <summary>
        /// Gets the number of data bytes.
        /// </summary>
        public int ByteCount => MessageFrame[2];

        /// <summary>
        /// Gets the data.
        /// </summary>
        public ArraySegment<byte> Data => MessageFrame.Slice(3, ByteCount);

        #endregion
        #region Methods

        /// <summary>
        /// Sends a request to a slave and checks its response: a frame with a valid CRC, of that slave and function.
        /// </summary>
        /// <returns>The response frame, or null when the request fails or the response is not valid.</returns>
        protected static byte[] Request(ICommMaster master, byte slave, byte function, byte[] data, int timeoutMs)
        {
            if (master == null || !string.IsNullOrEmpty(master.ModbusRequest(slave, function, data, timeoutMs, out var frame)))
                return null;
            return ModbusFrame.IsValid(frame) && frame[1] == function && (slave == 0 || frame[0] == slave) && frame[2] == frame.Length - 5 ? frame : null;
        }

        #endregion
    }
}
