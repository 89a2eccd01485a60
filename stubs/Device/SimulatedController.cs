// Stand-in for the controller's communication library: the state of one simulated controller. The master reads and
// writes it instead of talking to hardware; tests and later work may read or preset it.
namespace ObvaVex.Communication
{
    using System.Collections.Generic;
    using System.IO;
    using Zalmerio.CCFile;

    /// <summary>
    /// One controller simulated in memory, reachable over TCP on localhost at its port. Lock <see cref="SyncRoot" />
    /// when changing it while a master may use it.
    /// </summary>
    public partial class SimulatedController
    {
        #region [Fields]

        /// <summary>
        /// The port of the default simulator ("PC-Simulator" at localhost:4122).
        /// </summary>
        public const int DefaultPort = 4122;

        /// <summary>
        /// The serial port the default simulator answers on (the cable link), listed beside this machine's real ports.
        /// </summary>
        public const string SerialPort = "/dev/ttySIM0";

        /// <summary>
        /// The Bluetooth device id of the default simulator.
        /// </summary>
        public static readonly System.Guid BluetoothId = new System.Guid("53494d00-0000-4000-8000-000000004122");

        private static readonly Dictionary<int, SimulatedController> Controllers = new Dictionary<int, SimulatedController>();

        #endregion

        #region [Construction]

        /// <summary>
        /// Initializes a new instance of the <see cref="SimulatedController" /> class: a simulator (family 0) with no
        /// application, versions 1.0.0 and fixed segment addresses.
        /// </summary>
        /// <param name="port">The TCP port it answers on.</param>
        public SimulatedController(int port)
        {
            this.Port = port;
        }

        #endregion

        #region [Properties]

        /// <summary>
        /// Gets the default simulator, the one at localhost:4122 and on <see cref="SerialPort" />; it holds the default
        /// application (PC-Simulator.json).
        /// </summary>
        public static SimulatedController Default => ForPort(DefaultPort);

        /// <summary>Gets the lock that guards this state.</summary>
        public object SyncRoot { get; } = new object();

        /// <summary>Gets the TCP port it answers on.</summary>
        public int Port { get; }

        /// <summary>Gets or sets the name a discovery reports.</summary>
        public string Name { get; set; } = "PC-Simulator";

        /// <summary>Gets or sets the identity; family 0 marks a simulator.</summary>
        public CommMasterTypes.DeviceID DeviceID { get; set; } = new CommMasterTypes.DeviceID { ID = 0x53494D0000000000UL };

        /// <summary>Gets or sets the firmware, bootloader and OS versions (0x01000000 = "1.0.0").</summary>
        public CommMasterTypes.DevVer Versions { get; set; } = new CommMasterTypes.DevVer { Firmware = 0x01000000, Bootloader = 0x01000000, OS = 0x01000000 };

        /// <summary>Gets or sets the reported flags.</summary>
        public CommMasterTypes.DevFlags Flags { get; set; }

        /// <summary>Gets or sets the link password, asked for when <see cref="Flags" /> has CommunicationEncryptionEnabled.</summary>
        public string ConnectionPassword { get; set; }

        /// <summary>Gets or sets the segment addresses.</summary>
        public CommMasterTypes.MemoryInfo Memory { get; set; } = new CommMasterTypes.MemoryInfo
        {
            InputAddress = 0x10000000, OutputAddress = 0x20000000, MemoryAddress = 0x30000000,
            RetainAddress = 0x40000000, GlobalAddress = 0x50000000, ConstantAddress = 0x60000000
        };

        /// <summary>Gets or sets the signature of the application binary; null = none.</summary>
        public string Signature { get; set; }

        /// <summary>Gets or sets the stored application file; null = none.</summary>
        public byte[] Application { get; set; }

        /// <summary>Gets or sets whether the application runs.</summary>
        public bool ApplicationRunning { get; set; }

        /// <summary>Gets the stored blocks by (code, subcode); a download fills them from the application's block file.</summary>
        public Dictionary<(int Code, int Subcode), byte[]> Blocks { get; } = new Dictionary<(int Code, int Subcode), byte[]>();

        /// <summary>Gets the stored snapshots by id.</summary>
        public Dictionary<int, byte[]> Snapshots { get; } = new Dictionary<int, byte[]>();

        /// <summary>Gets the commissioning data sets held; the CRC info reports a CRC32 of each present set.</summary>
        public Dictionary<CommMasterTypes.CommissioningCrcInfo.CrcTypes, byte[]> CommissioningData { get; } = new Dictionary<CommMasterTypes.CommissioningCrcInfo.CrcTypes, byte[]>();

        /// <summary>Gets or sets whether the controller denies download permission.</summary>
        public bool DenyDownloadPermission { get; set; }

        /// <summary>Gets the number of masters connected now.</summary>
        public int Connections { get; internal set; }

        #endregion

        #region [Methods]

        /// <summary>
        /// Gets the simulator answering on a port, creating it on first use (the default one with its default application).
        /// </summary>
        /// <param name="port">The TCP port.</param>
        public static SimulatedController ForPort(int port)
        {
            lock (Controllers)
            {
                if (!Controllers.TryGetValue(port, out var controller))
                {
                    controller = new SimulatedController(port);
                    if (port == DefaultPort)
                    {
                        controller.LoadDefaultApplication();
                    }

                    Controllers.Add(port, controller);
                }

                return controller;
            }
        }

        /// <summary>
        /// Finds the simulator answering on a port: the default one always answers, others only once
        /// <see cref="ForPort(int)" /> created them.
        /// </summary>
        /// <param name="port">The TCP port.</param>
        /// <returns>The simulator, or null when none answers.</returns>
        internal static SimulatedController Find(int port)
        {
            lock (Controllers)
            {
                return port == DefaultPort ? ForPort(port) : Controllers.TryGetValue(port, out var c) ? c : null;
            }
        }

        /// <summary>
        /// Forgets every simulator, so the next use starts from a fresh state.
        /// </summary>
        public static void ResetAll()
        {
            lock (Controllers)
            {
                Controllers.Clear();
            }
        }

        /// <summary>
        /// Stores a downloaded application. If it is a block file, its blocks replace the stored blocks; otherwise
        /// no blocks remain.
        /// </summary>
        /// <param name="file">The application file.</param>
        /// <param name="run">Whether the application starts.</param>
        public void StoreApplication(byte[] file, bool run)
        {
            lock (this.SyncRoot)
            {
                this.Application = file;
                this.ApplicationRunning = run;
                this.Blocks.Clear();
                var mgr = new CCFileManager();
                mgr.Init();
                if (string.IsNullOrEmpty(mgr.ReadStream(new MemoryStream(file))))
                {
                    foreach (var block in mgr.Blocks)
                    {
                        this.Blocks[(block.Code, block.Subcode)] = block.Data;
                    }
                }
            }
        }

        /// <summary>
        /// Computes the container info: size and CRC32 of the application, zeros when there is none.
        /// </summary>
        public CommMasterTypes.ContainerInfo GetContainerInfo()
        {
            lock (this.SyncRoot)
            {
                return new CommMasterTypes.ContainerInfo { Size = (uint)(this.Application?.Length ?? 0), Crc = Crc32.Compute(this.Application) };
            }
        }

        /// <summary>
        /// Computes the commissioning CRC info from <see cref="CommissioningData" />.
        /// </summary>
        public CommMasterTypes.CommissioningCrcInfo GetCrcInfo()
        {
            lock (this.SyncRoot)
            {
                var info = new CommMasterTypes.CommissioningCrcInfo();
                foreach (var pair in this.CommissioningData)
                {
                    var crc = Crc32.Compute(pair.Value);
                    info.Status |= pair.Key;
                    switch (pair.Key)
                    {
                        case CommMasterTypes.CommissioningCrcInfo.CrcTypes.StcCrc: info.StcGeometry = crc; break;
                        case CommMasterTypes.CommissioningCrcInfo.CrcTypes.ProfileV3Crc: info.ProfilesCrc = crc; break;
                        case CommMasterTypes.CommissioningCrcInfo.CrcTypes.DescriptionsCrc: info.DescriptionsCrc = crc; break;
                        case CommMasterTypes.CommissioningCrcInfo.CrcTypes.BinCfgCrc: info.BinConfigsCrc = crc; break;
                        case CommMasterTypes.CommissioningCrcInfo.CrcTypes.TextCfgCrc: info.TextConfigsCrc = crc; break;
                    }
                }

                return info;
            }
        }

        #endregion
    }
}
