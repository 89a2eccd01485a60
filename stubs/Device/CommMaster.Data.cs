// Stand-in for the controller's communication library: the link's calls on the controller's parameters, alarms,
// files, OEM info, Modbus requests and firmware, served by the SimulatedController.
namespace ObvaVex.Communication
{
    using System;
    using System.Collections.Generic;
    using System.Linq;

    /// <summary>
    /// The link to a simulated controller.
    /// </summary>
    public partial class CommMaster
    {
        #region [Methods]

        /// <inheritdoc />
        public string GetParameterDefinitions(out CommMasterTypes.ParameterDefinition[] parameters)
        {
            CommMasterTypes.ParameterDefinition[] read = null;
            var error = this.Use(c => read = c.Parameters.ToArray());
            parameters = read;
            return error;
        }

        /// <inheritdoc />
        public string ReadMemory(uint address, int length, out byte[] data)
        {
            byte[] read = null;
            var error = this.Use(c => read = c.ReadMemory(address, length));
            data = read;
            return error;
        }

        /// <inheritdoc />
        public string WriteMemory(uint address, byte[] data)
        {
            var written = false;
            var error = this.Use(c => written = c.WriteMemory(address, data));
            return string.IsNullOrEmpty(error) && !written ? Error(Err.AccessDenied, $"address {address:X8} is read-only") : error;
        }

        /// <inheritdoc />
        public string GetActiveAlarms(out CommMasterTypes.AlarmEvent[] alarms)
        {
            CommMasterTypes.AlarmEvent[] read = null;
            var error = this.Use(c => read = c.GetActiveAlarms().ToArray());
            alarms = read;
            return error;
        }

        /// <inheritdoc />
        public string GetAlarmLog(out CommMasterTypes.AlarmEvent[] log)
        {
            CommMasterTypes.AlarmEvent[] read = null;
            var error = this.Use(c => read = c.AlarmLog.ToArray());
            log = read;
            return error;
        }

        /// <inheritdoc />
        public string GetAlarmNames(out Dictionary<int, string> names)
        {
            Dictionary<int, string> read = null;
            var error = this.Use(c => read = new Dictionary<int, string>(c.AlarmNames));
            names = read;
            return error;
        }

        /// <inheritdoc />
        public string ResetAlarm(int? code) => this.Use(c => c.ResetAlarm(code));

        /// <inheritdoc />
        public string WipeAlarmLog() => this.Use(c => c.AlarmLog.Clear());

        /// <inheritdoc />
        public string ReadFile(string name, out byte[] data)
        {
            byte[] read = null;
            var error = this.Use(c => c.Files.TryGetValue(name, out read));
            data = read;
            return string.IsNullOrEmpty(error) && read == null ? Error(Err.NotFound, $"file {name}") : error;
        }

        /// <inheritdoc />
        public string ReadOemInfo(out CommMasterTypes.OemInfo info)
        {
            CommMasterTypes.OemInfo read = null;
            var error = this.Use(c => read = c.OemInfo.Clone());
            info = read;
            return error;
        }

        /// <inheritdoc />
        public string WriteOemInfo(CommMasterTypes.OemInfo info) => this.Use(c => c.OemInfo = info.Clone());

        /// <inheritdoc />
        public string ModbusRequest(byte slave, byte function, byte[] data, int timeoutMs, out byte[] response)
        {
            response = null;
            var c = this.controller;
            if (c == null)
            {
                return Error(Err.NotConnected);
            }

            response = c.AnswerModbus(slave, function, data);
            return response == null ? Error(Err.Timeout, $"slave {slave}, function {function}, {timeoutMs} ms") : string.Empty;
        }

        /// <inheritdoc />
        public string UpdateFirmware(CommMasterTypes.FirmwareKinds kind, uint version, byte[] image, Func<int, int, Err> onTransfer)
        {
            var c = this.controller;
            if (c == null)
            {
                return Error(Err.NotConnected);
            }

            for (var sent = 0; sent < image.Length;)
            {
                sent += Math.Min(ChunkSize, image.Length - sent);
                if (Stop(null, onTransfer, sent, image.Length))
                {
                    return Error(Err.OpCancelled);
                }
            }

            c.Flash(kind, version, image);
            return string.Empty;
        }

        /// <summary>
        /// Runs an action on the connected controller under its lock.
        /// </summary>
        /// <returns>The NotConnected text when no controller is connected, otherwise empty.</returns>
        private string Use(Action<SimulatedController> action)
        {
            var c = this.controller;
            if (c == null)
            {
                return Error(Err.NotConnected);
            }

            lock (c.SyncRoot)
            {
                action(c);
            }

            return string.Empty;
        }

        #endregion
    }
}
