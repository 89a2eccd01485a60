// Stand-in for the controller's communication library: the data types of the controller link, nested in one class
// as the callers name them.
namespace ObvaVex.Communication
{
    using System;
    using Plugin.BluetoothLE;

    /// <summary>
    /// Data types of the controller link.
    /// </summary>
    public partial class CommMasterTypes
    {
        #region [Enums]

        /// <summary>Link types. TCP must stay first (0): callers test it before anything is assigned.</summary>
        public enum CommTypes
        {
            /// <summary>TCP/IP.</summary>
            TCP = 0,
            /// <summary>Serial port.</summary>
            Serial,
            /// <summary>Bluetooth LE.</summary>
            Bluetooth,
            /// <summary>USB (virtual serial port).</summary>
            Usb,
            /// <summary>A snapshot channel.</summary>
            Snapshot
        }

        /// <summary>Serial baud rates.</summary>
        public enum Baudrates
        {
            /// <summary>9600 baud.</summary>
            Baudrate9600,
            /// <summary>19200 baud.</summary>
            Baudrate19200,
            /// <summary>38400 baud.</summary>
            Baudrate38400,
            /// <summary>57600 baud.</summary>
            Baudrate57600,
            /// <summary>115200 baud.</summary>
            Baudrate115200
        }

        /// <summary>Serial data bits.</summary>
        public enum Bits
        {
            /// <summary>7 data bits.</summary>
            Bits7,
            /// <summary>8 data bits.</summary>
            Bits8
        }

        /// <summary>Encryption of a downloaded application.</summary>
        public enum EncryptionType
        {
            /// <summary>Not encrypted.</summary>
            None,
            /// <summary>Encrypted with the binary password.</summary>
            Password
        }

        /// <summary>Framing of the protocol on the link.</summary>
        public enum CommEncapsulationTypes
        {
            /// <summary>Not chosen; the caller picks one per link type.</summary>
            Undefined,
            /// <summary>Native frames.</summary>
            Frames,
            /// <summary>Modbus encapsulation.</summary>
            Modbus,
            /// <summary>Bluetooth encapsulation.</summary>
            Bluetooth
        }

        /// <summary>Runtime options readable with <see cref="ICommMaster.GetRTOption" />.</summary>
        public enum RTOptions
        {
            /// <summary>The signature of the application binary (<see cref="SignatureInfo" />).</summary>
            BinSignature
        }

        /// <summary>What <see cref="ICommMaster.FullUpload" /> reads.</summary>
        public enum UploadTypes
        {
            /// <summary>The whole application file.</summary>
            Application,
            /// <summary>One block, by code and subcode.</summary>
            BlockF,
            /// <summary>A snapshot, by id (passed as code).</summary>
            Snapshot
        }

        /// <summary>Features the caller enables for the link.</summary>
        [Flags]
        public enum ControllerFeatures
        {
            /// <summary>None.</summary>
            None = 0,
            /// <summary>Binary operations.</summary>
            BinaryOperations = 1,
            /// <summary>File upload.</summary>
            FileUpload = 2,
            /// <summary>Snapshot upgrade (the callers' spelling).</summary>
            SnapshotUprade = 4,
            /// <summary>Application upload.</summary>
            ApplicationUpload = 8,
            /// <summary>Partial application upload.</summary>
            ApplicationPartialUpload = 16,
            /// <summary>File download.</summary>
            FileDownload = 32
        }

        /// <summary>Flags the controller reports.</summary>
        [Flags]
        public enum DevFlags
        {
            /// <summary>None.</summary>
            None = 0,
            /// <summary>Downloaded binaries are encrypted.</summary>
            BinaryEncryptionEnabled = 1,
            /// <summary>The link needs a password.</summary>
            CommunicationEncryptionEnabled = 2
        }

        /// <summary>Statuses reported to <see cref="OnDownloadProcessDelegate" />, in the order a download goes through them.</summary>
        public enum DownloadStatus
        {
            /// <summary>Background traffic must stop.</summary>
            Stop_All_Background_Communication,
            /// <summary>Amount holds the file size.</summary>
            NewSize,
            /// <summary>Sending starts.</summary>
            File_Send,
            /// <summary>All bytes are sent.</summary>
            File_Sent,
            /// <summary>Progress: Amount holds the bytes sent so far.</summary>
            File_Sent_WaitingApplicationResponse,
            /// <summary>The controller stored the file.</summary>
            FileDownloading_Done,
            /// <summary>Waiting for the controller's permission; true = bypass the wait.</summary>
            WaitPermission,
            /// <summary>Permission granted.</summary>
            Permission,
            /// <summary>Permission denied; true = bypass the denial.</summary>
            PermissionDenied,
            /// <summary>Message holds a text to show.</summary>
            Message,
            /// <summary>The controller loads the application.</summary>
            Loading_App_Wait,
            /// <summary>Asks whether to cancel; true = abort.</summary>
            Canceled,
            /// <summary>The download failed; Message holds the reason.</summary>
            Fail,
            /// <summary>The download is complete.</summary>
            Done
        }

        #endregion

        #region [Delegates]

        /// <summary>
        /// Receives each download status. True asks to bypass (WaitPermission, PermissionDenied) or to stop (any other status).
        /// </summary>
        public delegate bool OnDownloadProcessDelegate(DownloadProcessInfo info);

        #endregion

        #region [Classes]

        /// <summary>Versions of the controller; each is a uint formatted by <see cref="Format(uint)" />.</summary>
        public class DevVer
        {
            /// <summary>Gets or sets the firmware version.</summary>
            public uint Firmware { get; set; }
            /// <summary>Gets or sets the bootloader version.</summary>
            public uint Bootloader { get; set; }
            /// <summary>Gets or sets the operating system version.</summary>
            public uint OS { get; set; }

            /// <summary>
            /// Formats a version as "major.minor.build": major is the top byte, minor the next byte and build the low
            /// 16 bits, so 0x01020003 gives "1.2.3" and numeric order equals version order.
            /// </summary>
            public static string Format(uint version) => $"{version >> 24}.{(version >> 16) & 0xFF}.{version & 0xFFFF}";
        }

        /// <summary>Operating system and bootloader versions, as <see cref="ICommMaster.GetFwVer" /> reads them.</summary>
        public class FwVer
        {
            /// <summary>Gets or sets the operating system version.</summary>
            public uint OsVer { get; set; }
            /// <summary>Gets or sets the bootloader version.</summary>
            public uint BootVer { get; set; }
        }

        /// <summary>Identity of the controller; family 0 is a simulator.</summary>
        public class DeviceID
        {
            /// <summary>Gets or sets the family id (0 = simulator).</summary>
            public ushort DevFamilyID { get; set; }
            /// <summary>Gets or sets the model id.</summary>
            public ushort DevModelID { get; set; }
            /// <summary>Gets or sets the board size id.</summary>
            public ushort BoardSizeID { get; set; }
            /// <summary>Gets or sets the unique id.</summary>
            public ulong ID { get; set; }
        }

        /// <summary>Hardware details of the controller.</summary>
        public class DevInfo
        {
            private readonly Func<object> read;

            /// <summary>Initializes a new instance reading the details through <paramref name="read" />.</summary>
            internal DevInfo(Func<object> read) => this.read = read;

            /// <summary>Gets the details for an identity: <see cref="HWMoreInfoSim" />, <see cref="HWMoreInfoStd" />, or null when not connected.</summary>
            public object GetConfig(DeviceID id) => id == null ? null : this.read();

            /// <summary>Details of a simulator.</summary>
            public class HWMoreInfoSim
            {
                /// <summary>Gets or sets the host the simulator answers on.</summary>
                public string Host { get; set; }
                /// <summary>Gets or sets the port the simulator answers on.</summary>
                public int Port { get; set; }
                /// <inheritdoc />
                public override string ToString() => $"Simulator on {this.Host}:{this.Port}";
            }

            /// <summary>Details of a hardware controller.</summary>
            public class HWMoreInfoStd
            {
                /// <summary>Gets or sets the board size id.</summary>
                public ushort BoardSizeID { get; set; }
                /// <summary>Gets or sets the unique id.</summary>
                public ulong ID { get; set; }
                /// <inheritdoc />
                public override string ToString() => $"Board {this.BoardSizeID}, id {this.ID:X16}";
            }
        }

        /// <summary>Base addresses of the memory segments.</summary>
        public class MemoryInfo
        {
            /// <summary>Gets or sets the input segment address.</summary>
            public uint InputAddress { get; set; }
            /// <summary>Gets or sets the output segment address.</summary>
            public uint OutputAddress { get; set; }
            /// <summary>Gets or sets the memory segment address.</summary>
            public uint MemoryAddress { get; set; }
            /// <summary>Gets or sets the retain segment address.</summary>
            public uint RetainAddress { get; set; }
            /// <summary>Gets or sets the global segment address.</summary>
            public uint GlobalAddress { get; set; }
            /// <summary>Gets or sets the constant segment address.</summary>
            public uint ConstantAddress { get; set; }
        }

        /// <summary>CRCs of the commissioning data the controller holds.</summary>
        public class CommissioningCrcInfo
        {
            /// <summary>Which commissioning data sets are present.</summary>
            [Flags]
            public enum CrcTypes
            {
                /// <summary>None.</summary>
                None = 0,
                /// <summary>STC geometry.</summary>
                StcCrc = 1,
                /// <summary>Profiles.</summary>
                ProfileV3Crc = 2,
                /// <summary>Variable descriptions.</summary>
                DescriptionsCrc = 4,
                /// <summary>Binary configurations.</summary>
                BinCfgCrc = 8,
                /// <summary>Text configurations.</summary>
                TextCfgCrc = 16
            }

            /// <summary>Gets or sets the sets present; a CRC is valid only when its flag is set.</summary>
            public CrcTypes Status { get; set; }
            /// <summary>Gets or sets the STC geometry CRC.</summary>
            public uint StcGeometry { get; set; }
            /// <summary>Gets or sets the profiles CRC.</summary>
            public uint ProfilesCrc { get; set; }
            /// <summary>Gets or sets the descriptions CRC.</summary>
            public uint DescriptionsCrc { get; set; }
            /// <summary>Gets or sets the binary configurations CRC.</summary>
            public uint BinConfigsCrc { get; set; }
            /// <summary>Gets or sets the text configurations CRC.</summary>
            public uint TextConfigsCrc { get; set; }
        }

        /// <summary>Size and CRC32 of the application container in the controller; both 0 when there is none.</summary>
        public class ContainerInfo
        {
            /// <summary>Gets or sets the size in bytes.</summary>
            public uint Size { get; set; }
            /// <summary>Gets or sets the CRC32.</summary>
            public uint Crc { get; set; }
        }

        /// <summary>The signature of the application binary.</summary>
        public class SignatureInfo
        {
            /// <summary>Gets or sets the signature text.</summary>
            public string SignatureString { get; set; }
        }

        /// <summary>One status of a download.</summary>
        public class DownloadProcessInfo
        {
            /// <summary>Gets or sets the status.</summary>
            public DownloadStatus Status { get; set; }
            /// <summary>Gets or sets the amount (size or bytes sent).</summary>
            public int Amount { get; set; }
            /// <summary>Gets or sets the message.</summary>
            public string Message { get; set; }
        }

        /// <summary>Settings of <see cref="ICommMaster.FullDownloadProcedure" />.</summary>
        public class FullDownloadSettings
        {
            /// <summary>Initializes a new instance for a file.</summary>
            public FullDownloadSettings(string fileName) => this.FileName = fileName;

            /// <summary>Gets the file to download.</summary>
            public string FileName { get; }
            /// <summary>Gets or sets the status callback.</summary>
            public OnDownloadProcessDelegate DownloadProcess { get; set; }
            /// <summary>Gets or sets the encryption of the binary.</summary>
            public EncryptionType Encryption { get; set; }
            /// <summary>Gets or sets whether the application stays stopped after the download.</summary>
            public bool DoNotLoadApp { get; set; }
            /// <summary>Gets or sets the binary password.</summary>
            public string Password { get; set; }
        }

        /// <summary>Extra link settings that decide the fallback encapsulation.</summary>
        public class TargetExtraData
        {
            /// <summary>Gets or sets whether a failed TCP link is retried with Modbus.</summary>
            public bool ForceModbusEncapsulation { get; set; }
            /// <summary>Gets or sets whether a failed serial or USB link is retried with frames.</summary>
            public bool ForceFramesEncapsulation { get; set; }
        }

        /// <summary>TCP settings.</summary>
        public class TcpConfiguration
        {
            /// <summary>Gets or sets the host name or address.</summary>
            public string HostName { get; set; }
            /// <summary>Gets or sets the port.</summary>
            public int HostPort { get; set; }
        }

        /// <summary>Serial settings.</summary>
        public class SerialConfiguration
        {
            /// <summary>Gets or sets the port name.</summary>
            public string ComPort { get; set; }
            /// <summary>Gets or sets the baud rate.</summary>
            public Baudrates BaudRate { get; set; }
            /// <summary>Gets or sets the data bits.</summary>
            public Bits DataBits { get; set; }
            /// <summary>Gets or sets the parity.</summary>
            public Parity Parity { get; set; }
            /// <summary>Gets or sets the stop bits.</summary>
            public StopBits StopBits { get; set; }
        }

        /// <summary>Bluetooth LE settings.</summary>
        public class BLEConfiguration
        {
            /// <summary>Gets or sets the device id.</summary>
            public Guid DeviceGuid { get; set; }
            /// <summary>Gets or sets the device.</summary>
            public IDevice Device { get; set; }
        }

        #endregion
    }
}
