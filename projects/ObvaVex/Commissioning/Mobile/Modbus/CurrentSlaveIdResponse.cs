using ObvaVex.Communication;
using ObvaVex.Communication.Modbus;

namespace ObvaVex.Commissioning.Mobile.Modbus
{
    /// <summary>
    /// The response to report slave id (function 17): the slave's address, then whether it runs (0xFF).
    /// </summary>
    public class CurrentSlaveIdResponse : ModbusResponse
    {
        /// <summary>
        /// Initializes the response from its frame.
        /// </summary>
        public CurrentSlaveIdResponse(byte[] frame) : base(frame) { }

        /// <summary>
        /// Gets the address of the slave.
        /// </summary>
        public byte SlaveAddress => Data[0];

        /// <summary>
        /// Gets whether the slave runs.
        /// </summary>
        public bool IsRunning => ByteCount > 1 && Data[1] == 0xFF;

        /// <summary>
        /// Asks a slave for its id; slave 0 asks whichever controller the link reaches.
        /// </summary>
        /// <returns>The response, or null when the slave gave none.</returns>
        public static CurrentSlaveIdResponse Read(ICommMaster master, byte slave = 0, int timeoutMs = 1000)
        {
            var frame = Request(master, slave, ModbusFrame.ReportSlaveId, null, timeoutMs);
            return frame == null ? null : new CurrentSlaveIdResponse(frame);
        }
    }
}
