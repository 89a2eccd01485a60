using System;
using System.IO;
using ObvaVex.Communication;
using ObvaVex.Communication.Modbus;
using ObvaVex.Components.Services;

namespace ObvaVex.Commissioning.Mobile.Legacy
{
    /// <summary>
    /// Reads the log of a legacy controller over Modbus, in requests of up to <see cref="ChunkSize" /> bytes.
    /// </summary>
    public class LegacyManager
    {
        #region Attributes

        /// <summary>
        /// The most bytes one request reads.
        /// </summary>
        public const int ChunkSize = 240;

        private readonly Func<ICommMaster> master;

        #endregion
        #region Constructors

        /// <summary>
        /// Initializes the manager of the controller reached through a link.
        /// </summary>
        /// <param name="master">Gives the link to the connected controller, or null when none.</param>
        public LegacyManager(Func<ICommMaster> master) => this.master = master;

        #endregion
        #region Methods

        /// <summary>
        /// Reads bytes of the log.
        /// </summary>
        /// <param name="operation">Shows the progress (operationOffset plus the bytes read, of operationTotal); canceling it stops the read. May be null.</param>
        /// <returns>The bytes (fewer when the log ends first), or null when the link fails, a request is not answered or the operation is canceled.</returns>
        public byte[] ReadLog(int size, int offset, byte slaveAddress, int timeoutMs, LoadingOperation operation, long operationOffset, long operationTotal)
        {
            var link = master();
            using (var result = new MemoryStream())
            {
                while (result.Length < size)
                {
                    if (link == null || operation?.IsCanceled == true)
                        return null;
                    var start = offset + (int)result.Length;
                    var count = Math.Min(ChunkSize, size - (int)result.Length);
                    var request = new[] { (byte)(start >> 24), (byte)(start >> 16), (byte)(start >> 8), (byte)start, (byte)(count >> 8), (byte)count };
                    if (!string.IsNullOrEmpty(link.ModbusRequest(slaveAddress, ModbusFrame.ReadLog, request, timeoutMs, out var frame)) || !ModbusFrame.IsValid(frame) || frame[1] != ModbusFrame.ReadLog)
                        return null;
                    result.Write(frame, 3, frame[2]);
                    operation?.UpdateProgress(operationOffset + result.Length, operationTotal);
                    if (frame[2] < count)
                        break;
                }
                return result.ToArray();
            }
        }

        #endregion
    }
}
