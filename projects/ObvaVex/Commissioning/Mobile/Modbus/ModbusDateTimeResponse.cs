using ObvaVex.Communication;
using ObvaVex.Communication.Modbus;

namespace ObvaVex.Commissioning.Mobile.Modbus
{
    /// <summary>
    /// The response to the clock read (function 69): the data holds the controller's date and time as ASCII text.
    /// </summary>
    public class ModbusDateTimeResponse : ModbusResponse
    {
        /// <summary>
        /// Initializes the response from its frame.
        /// </summary>
        public ModbusDateTimeResponse(byte[] frame) : base(frame) { }

        /// <summary>
        /// Reads the clock of a slave.
        /// </summary>
        /// <returns>The response, or null when the slave gave none.</returns>
        public static ModbusDateTimeResponse Read(ICommMaster master, byte slave, int timeoutMs = 1000)
        {
            var frame = Request(master, slave, ModbusFrame.ReadDateTime, null, timeoutMs);
            return frame == null ? null : new ModbusDateTimeResponse(frame);
        }
    }
}
