// Stand-in for the controller's communication library: what the simulated controller holds besides its application:
// parameter values in memory, alarms and their log, files, OEM info, clock and firmware; and the default application,
// read from the data file PC-Simulator.json embedded in this assembly.
namespace ObvaVex.Communication
{
    using System;
    using System.Collections.Generic;
    using System.Globalization;
    using System.Linq;
    using System.Text;
    using System.Text.Json;
    using ObvaVex.Communication.Modbus;

    /// <summary>
    /// One controller simulated in memory.
    /// </summary>
    public partial class SimulatedController
    {
        #region [Fields]

        /// <summary>The name of the parameter that reads the controller clock as text.</summary>
        private const string ClockParameter = "Clock";

        /// <summary>The text format of the controller clock.</summary>
        private const string ClockFormat = "yyyy-MM-ddTHH:mm:ss";

        #endregion

        #region [Properties]

        /// <summary>Gets the memory, byte by address; a byte never written reads 0.</summary>
        public Dictionary<uint, byte> MemoryBytes { get; } = new Dictionary<uint, byte>();

        /// <summary>Gets the parameters the application describes, their values in <see cref="MemoryBytes" />.</summary>
        public List<CommMasterTypes.ParameterDefinition> Parameters { get; } = new List<CommMasterTypes.ParameterDefinition>();

        /// <summary>Gets the alarm names by code.</summary>
        public Dictionary<int, string> AlarmNames { get; } = new Dictionary<int, string>();

        /// <summary>Gets the alarms on, with the time each went on.</summary>
        public Dictionary<int, DateTime> ActiveAlarms { get; } = new Dictionary<int, DateTime>();

        /// <summary>Gets the alarm log, oldest first.</summary>
        public List<CommMasterTypes.AlarmEvent> AlarmLog { get; } = new List<CommMasterTypes.AlarmEvent>();

        /// <summary>Gets the files of the controller's file system (log files among them), by name.</summary>
        public Dictionary<string, byte[]> Files { get; } = new Dictionary<string, byte[]>();

        /// <summary>Gets or sets the legacy log, read over Modbus.</summary>
        public byte[] LegacyLog { get; set; } = Array.Empty<byte>();

        /// <summary>Gets or sets the Modbus slave address it answers to.</summary>
        public byte ModbusSlave { get; set; } = 1;

        /// <summary>Gets or sets the OEM info.</summary>
        public CommMasterTypes.OemInfo OemInfo { get; set; } = new CommMasterTypes.OemInfo();

        /// <summary>Gets or sets the offset of the controller clock from this machine's clock.</summary>
        public TimeSpan ClockOffset { get; set; }

        /// <summary>Gets the controller clock.</summary>
        public DateTime Clock => DateTime.Now + this.ClockOffset;

        /// <summary>Gets the firmware images flashed, by kind.</summary>
        public Dictionary<CommMasterTypes.FirmwareKinds, byte[]> FirmwareImages { get; } = new Dictionary<CommMasterTypes.FirmwareKinds, byte[]>();

        #endregion

        #region [Methods]

        /// <summary>
        /// Reads bytes of memory; the Clock parameter, if defined, holds the controller clock as text, the alarm parameters
        /// the number of alarms on or logged.
        /// </summary>
        public byte[] ReadMemory(uint address, int length)
        {
            lock (this.SyncRoot)
            {
                foreach (var clock in this.Parameters.Where(p => p.Name == ClockParameter))
                {
                    this.Store(clock, this.Clock.ToString(ClockFormat, CultureInfo.InvariantCulture));
                }

                foreach (var alarms in this.Parameters.Where(p => p.Attributes?.Contains("ActiveAlarm") == true))
                {
                    this.Store(alarms, this.ActiveAlarms.Count.ToString(CultureInfo.InvariantCulture));
                }

                foreach (var log in this.Parameters.Where(p => p.Attributes?.Contains("Alarms") == true))
                {
                    this.Store(log, this.AlarmLog.Count.ToString(CultureInfo.InvariantCulture));
                }

                return Enumerable.Range(0, length).Select(i => this.MemoryBytes.TryGetValue(address + (uint)i, out var b) ? b : (byte)0).ToArray();
            }
        }

        /// <summary>Writes bytes of memory; false, writing nothing, when they touch a read-only parameter.</summary>
        public bool WriteMemory(uint address, byte[] data)
        {
            lock (this.SyncRoot)
            {
                if (this.Parameters.Any(p => p.ReadOnly && p.Address < address + data.Length && address < p.Address + p.Size))
                {
                    return false;
                }

                for (var i = 0; i < data.Length; i++)
                {
                    this.MemoryBytes[address + (uint)i] = data[i];
                }

                return true;
            }
        }

        /// <summary>Turns an alarm on and logs it, unless it is on already.</summary>
        public void RaiseAlarm(int code)
        {
            lock (this.SyncRoot)
            {
                if (!this.ActiveAlarms.ContainsKey(code))
                {
                    this.ActiveAlarms[code] = this.Clock;
                    this.AlarmLog.Add(this.AlarmEvent(code, this.ActiveAlarms[code], true));
                }
            }
        }

        /// <summary>Turns an alarm off (every alarm when code is null) and logs it.</summary>
        public void ResetAlarm(int? code)
        {
            lock (this.SyncRoot)
            {
                foreach (var on in this.ActiveAlarms.Keys.Where(c => code == null || c == code).ToList())
                {
                    this.ActiveAlarms.Remove(on);
                    this.AlarmLog.Add(this.AlarmEvent(on, this.Clock, false));
                }
            }
        }

        /// <summary>Gets the alarms on, as the events that turned them on.</summary>
        internal List<CommMasterTypes.AlarmEvent> GetActiveAlarms()
        {
            lock (this.SyncRoot)
            {
                return this.ActiveAlarms.Select(a => this.AlarmEvent(a.Key, a.Value, true)).ToList();
            }
        }

        /// <summary>Flashes a firmware image: stores it and takes its version.</summary>
        internal void Flash(CommMasterTypes.FirmwareKinds kind, uint version, byte[] image)
        {
            lock (this.SyncRoot)
            {
                this.FirmwareImages[kind] = image;
                var v = this.Versions;
                this.Versions = new CommMasterTypes.DevVer
                {
                    Firmware = kind == CommMasterTypes.FirmwareKinds.Firmware ? version : v.Firmware,
                    Bootloader = kind == CommMasterTypes.FirmwareKinds.Bootloader ? version : v.Bootloader,
                    OS = v.OS
                };
            }
        }

        /// <summary>
        /// Answers a Modbus request addressed to it (or to 0, as its link is point-to-point): the response frame, or
        /// null when another slave is addressed or
        /// the function is not supported (no answer, as on a bus).
        /// </summary>
        internal byte[] AnswerModbus(byte slave, byte function, byte[] data)
        {
            lock (this.SyncRoot)
            {
                if (slave != this.ModbusSlave && slave != 0)
                {
                    return null;
                }

                switch (function)
                {
                    case ModbusFrame.ReportSlaveId:
                        return ModbusFrame.Build(this.ModbusSlave, function, new byte[] { this.ModbusSlave, this.ApplicationRunning ? (byte)0xFF : (byte)0x00 });
                    case ModbusFrame.ReadDateTime:
                        return ModbusFrame.Build(this.ModbusSlave, function, Encoding.ASCII.GetBytes(this.Clock.ToString(ClockFormat, CultureInfo.InvariantCulture)));
                    case ModbusFrame.ReadLog:
                        var offset = (data[0] << 24) | (data[1] << 16) | (data[2] << 8) | data[3];
                        var size = Math.Max(0, Math.Min((data[4] << 8) | data[5], this.LegacyLog.Length - offset));
                        return ModbusFrame.Build(this.ModbusSlave, function, this.LegacyLog.Skip(offset).Take(size).ToArray());
                    default:
                        return null;
                }
            }
        }

        /// <summary>
        /// Loads the default application from PC-Simulator.json: signature, OEM info, parameters and their values,
        /// alarm names and log (an alarm whose last event is on stays on), blocks and files, both given as text.
        /// </summary>
        private void LoadDefaultApplication()
        {
            ApplicationData app;
            using (var stream = typeof(SimulatedController).Assembly.GetManifestResourceStream("PC-Simulator.json"))
            {
                app = JsonSerializer.Deserialize<ApplicationData>(stream);
            }

            this.Signature = app.Signature;
            this.OemInfo = app.OemInfo;
            this.Parameters.AddRange(app.Parameters);
            foreach (var p in app.Parameters.Where(p => app.Values.ContainsKey(p.Name)))
            {
                this.Store(p, app.Values[p.Name]);
            }

            foreach (var alarm in app.Alarms)
            {
                this.AlarmNames[alarm.Key] = alarm.Value;
            }

            foreach (var e in app.AlarmLog)
            {
                e.Name = this.AlarmNames[e.Code];
                this.AlarmLog.Add(e);
                if (e.Active)
                {
                    this.ActiveAlarms[e.Code] = e.TimeStamp;
                }
                else
                {
                    this.ActiveAlarms.Remove(e.Code);
                }
            }

            foreach (var block in app.Blocks)
            {
                this.Blocks[(block.Code, block.Subcode)] = Encoding.UTF8.GetBytes(block.Text);
            }

            foreach (var file in app.Files)
            {
                this.Files[file.Key] = Encoding.UTF8.GetBytes(file.Value);
            }
        }

        /// <summary>Stores a value given as text in memory, laid out as the parameter's data type; text is cut or zero-padded to its size.</summary>
        private void Store(CommMasterTypes.ParameterDefinition p, string value)
        {
            byte[] bytes;
            switch (p.DataType)
            {
                case "BOOL": bytes = new[] { bool.Parse(value) ? (byte)1 : (byte)0 }; break;
                case "INT": bytes = BitConverter.GetBytes(short.Parse(value, CultureInfo.InvariantCulture)); break;
                case "DINT": bytes = BitConverter.GetBytes(int.Parse(value, CultureInfo.InvariantCulture)); break;
                case "FLOAT": bytes = BitConverter.GetBytes(float.Parse(value, CultureInfo.InvariantCulture)); break;
                default:
                    bytes = Encoding.UTF8.GetBytes(value);
                    Array.Resize(ref bytes, p.Size);
                    break;
            }

            for (var i = 0; i < bytes.Length; i++)
            {
                this.MemoryBytes[p.Address + (uint)i] = bytes[i];
            }
        }

        private CommMasterTypes.AlarmEvent AlarmEvent(int code, DateTime time, bool active)
            => new CommMasterTypes.AlarmEvent { Code = code, Name = this.AlarmNames.TryGetValue(code, out var n) ? n : null, TimeStamp = time, Active = active };

        #endregion

        #region [Nested types]

        /// <summary>The content of an application data file such as PC-Simulator.json.</summary>
        private sealed class ApplicationData
        {
            public string Signature { get; set; }
            public CommMasterTypes.OemInfo OemInfo { get; set; }
            public List<CommMasterTypes.ParameterDefinition> Parameters { get; set; }
            public Dictionary<string, string> Values { get; set; }
            public Dictionary<int, string> Alarms { get; set; }
            public List<CommMasterTypes.AlarmEvent> AlarmLog { get; set; }
            public List<BlockText> Blocks { get; set; }
            public Dictionary<string, string> Files { get; set; }
        }

        /// <summary>A block given as text.</summary>
        private sealed class BlockText
        {
            public int Code { get; set; }
            public int Subcode { get; set; }
            public string Text { get; set; }
        }

        #endregion
    }
}
