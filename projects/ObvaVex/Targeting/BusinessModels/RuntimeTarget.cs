/*
 * Models a runtime device target. It keeps TCP, serial and Bluetooth connection settings, stores
 * them in XML (the binary password goes to secure storage instead), and turns them into a
 * CommMaster when connecting. A connection runs Connect → ConnectToRuntime, which may retry with
 * another encapsulation, → ConnectToMaster → OnConnect. The ConnectionRequest flag rejects
 * overlapping attempts until Disconnect or a failure path clears it. Once online, Master and its
 * CommMemory back the device-information, CRC and segment-address properties, and downloads, dumps
 * and block uploads go through Master's FullDownloadProcedure and FullUpload. Every prompt goes
 * through the InteractDialog delegate, and the callers here read a null answer as No or as no
 * password.
 */
using System.IO;

namespace ObvaVex.Targeting.BusinessModels
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Windows.Input;
    using System.Threading;
    using System.Threading.Tasks;
    using System.Xml.Linq;
    using ObvaVex.Communication;
    using ObvaVex.Targeting.Resources;
    using ObvaVex.Components.Commands;
    using ObvaVex.Components.ViewModels;
    using ObvaVex.Components.Services;
    using ObvaVex.Services;
    using ObvaVex.Targeting.Messages;
    using BluetoothPlugin = Plugin.BluetoothLE.CrossBluetoothLE;
    using BluetoothPluginCore = Plugin.BluetoothLE;
    using Zalmerio.CCFile;
    using ObvaVex.Components;
    using ObvaVex.Utils;

    /// <summary>
    /// Target that communicates with a runtime device.
    /// </summary>
    /// <seealso cref="ObvaVex.Targeting.BusinessModels.Target" />
    public class RuntimeTarget : Target
    {
        #region [Fields]

        // Define the XML tags
        private const string XmlTag_CommunicationType = "communicationtype";
        private const string XmlTag_HostName = "hostname";
        private const string XmlTag_HostPort = "hostport";
        private const string XmlTag_SerialComPort = "serialcomport";
        private const string XmlTag_SerialBaudrate = "serialbaudrate";
        private const string XmlTag_SerialDataBits = "serialdatabits";
        private const string XmlTag_SerialParity = "serialparity";
        private const string XmlTag_SerialStopBits = "serialstopbits";
        private const string XmlTag_SerialModbusNode = "serialmodbusnode";
        private const string XmlTag_EncryptionMode = "encryptionmode";
        /// <summary>
        /// Joined with ":" and the target Name, this tag is also the secure-storage key for
        /// PasswordBinary in LoadFromXml and SaveToXml; SaveToXml never writes it as an XML
        /// element.
        /// </summary>
        private const string XmlTag_EncryptionPassword = "encryptionpassword";

        /// <summary>
        /// Disconnect takes this lock with Monitor.TryEnter. A call that finds it held by another
        /// thread returns false at once instead of waiting, so only one thread runs teardown at a
        /// time.
        /// </summary>
        private readonly object disconnectLock = new object();

        /// <summary>
        /// Default communication type when adding a new target.
        /// </summary>
        public const CommMasterTypes.CommTypes DefaultCommType = CommMasterTypes.CommTypes.TCP;

        /// <summary>
        /// Default host name when adding a new target.
        /// </summary>
        public const string DefaultHostName = "localhost";

        /// <summary>
        /// Default host port when adding a new target.
        /// </summary>
        public const int DefaultHostPort = 4122;

        /// <summary>
        /// Default serial modbus node when adding a new target.
        /// </summary>
        public const byte DefaultSerialModbusNode = 0xF8;

        /// <summary>
        /// Default serial baudrate when adding a new target.
        /// </summary>
        public const CommMasterTypes.Baudrates DefaultSerialBaudrate = CommMasterTypes.Baudrates.Baudrate115200;

        /// <summary>
        /// Default serial data bits when adding a new target.
        /// </summary>
        public const CommMasterTypes.Bits DefaultSerialDataBits = CommMasterTypes.Bits.Bits8;

        /// <summary>
        /// Default serial parity when adding a new target.
        /// </summary>
        public const Parity DefaultSerialParity = Parity.Parity_None;

        /// <summary>
        /// Default serial stop bits when adding a new target.
        /// </summary>
        public const StopBits DefaultSerialStopBits = StopBits.One;

        /// <summary>
        /// Default encryption mode when adding a new target.
        /// </summary>
        public const CommMasterTypes.EncryptionType DefaultEncryptionMode = CommMasterTypes.EncryptionType.None;

        /// <summary>
        /// The detection in progress.
        /// </summary>
        bool detectionInProgress;

        /// <summary>
        /// Backs Encryption. OnFullDownload sends this value only when the device reports
        /// BinaryEncryptionEnabled and sends None otherwise, so setting it has no effect on devices
        /// without that flag.
        /// </summary>
        private CommMasterTypes.EncryptionType encryption;
        /// <summary>
        /// Backs HideUserInterface. The setter also replaces InteractDialog, so the flag and the
        /// delegate always change together.
        /// </summary>
        private bool hideUserInterface;
        #endregion

        #region [Construction]

        /// <summary>
        /// Initializes a new instance of the <see cref="RuntimeTarget" /> class.
        /// </summary>
        /// <param name="name">The name of the target.</param>
        public RuntimeTarget(string name) : base(name)
        {
            // The dictionary is created once here and later cleared and refilled in place by
            // UpdateSegmentAddress, so code holding a reference to it sees each update.
            this.SegmentAddress = new Dictionary<SegmentKind, uint>();
            this.BreakpointSupported = true;
            // Reset puts host, port and serial settings at their defaults but does not touch
            // CommunicationType. The default-target test below therefore depends on the name and
            // on whatever CommunicationType holds at this point.
            this.Reset();

            // Check if it is the default pc simulation target
            if (this.CommunicationType == CommMasterTypes.CommTypes.TCP && this.HostIP == DefaultHostName && this.HostPort == DefaultHostPort && name == "PC-Simulator")
            {
                // Only the exact combination of TCP, localhost, the default port and the name
                // PC-Simulator marks the default target. Reset has just set host and port, so in
                // practice the name and CommunicationType decide it.
                this.IsDefault = true;
            }
        }

        #endregion

        #region [Properties]

        /// <summary>
        /// Gets the <see cref="TargetsInfoManager" />.
        /// </summary>
        public TargetsInfoManager TargetsInfoManager => IoC.Instance.Resolve<TargetsInfoManager>();

        /// <summary>
        /// Gets or sets the encryption mode.
        /// </summary>
        public CommMasterTypes.EncryptionType Encryption
        {
            get => this.encryption;
            set => this.SetProperty(ref this.encryption, value);
        }

        /// <summary>
        /// Gets the runtime communication master.
        /// </summary>
        public ICommMaster Master { get; protected set; }

        /// <summary>
        /// Gets the communication master memory.
        /// </summary>
        public CommMemory Memory { get; protected set; }
        /// <summary>
        /// Empty by default. LoadFromXml fills it from secure storage, falling back to old XML
        /// text. SaveToXml writes it back to secure storage, and OnFullDownload passes it as the
        /// download password.
        /// </summary>
        private string passwordBinary = "";

        /// <summary>
        /// Gets or sets the password of the application.
        /// </summary>
        public string PasswordBinary
        {
            get => this.passwordBinary;
            set => this.SetProperty(ref this.passwordBinary, value);
        }
        /// <summary>
        /// ConnectToMaster sets this only after a first login fails on a device with communication
        /// encryption and a non-empty password was passed or typed in. It keeps that value whether
        /// or not the second login succeeds.
        /// </summary>
        private string passwordConnection = "";

        /// <summary>
        /// Gets or sets the communication password.
        /// </summary>
        public string PasswordConnection
        {
            get => this.passwordConnection;
            set => this.SetProperty(ref this.passwordConnection, value);
        }

        /// <summary>
        /// Gets the segment address.
        /// </summary>
        public Dictionary<SegmentKind, uint> SegmentAddress { get; private set; }

        /// <summary>
        /// The maximum size of data send via a communication channel.<para/>
        /// This property is used by the snapshot serial channel, it is not intended for use with the other implementations.
        /// </summary>
        public int MaxTransmissionBufferSize { get; set; }

        /// <summary>
        /// Gets or sets whether dialogs are suppressed.
        /// </summary>
        public bool HideUserInterface
        {
            get { return this.hideUserInterface; }
            set
            {
                // With true, every dialog request is answered by a delegate that shows nothing and
                // returns null. For example, FullDownload's Yes/No question then counts as No, and
                // ConnectToMaster's password prompt yields no password, so it disconnects.
                if (value)
                {
                    InteractDialog = (type, settings)
                        =>
                        {
                            return null;
                        };
                }
                else
                {
                    // Clearing the field makes the InteractDialog getter rebuild the DialogService
                    // dispatcher on its next read. Either branch drops any delegate that was
                    // assigned from outside earlier.
                    InteractDialog = null;
                }

                this.hideUserInterface = value;
            }
        }

        /// <summary>
        /// Determines how a dialog gets/shows its settings
        /// </summary>
        Func<InteractDialogTypes, DialogSettings, object> interactDialog;

        /// <summary>
        /// Determines how a dialog gets/shows its messages.
        /// </summary>
        public Func<InteractDialogTypes, DialogSettings, object> InteractDialog
        {
            get
            {
                // Built on first read and reused. Each dialog type maps to the matching
                // DialogService call, and settings are cast to the class that call expects, so
                // passing the wrong settings class for a type throws InvalidCastException.
                if (this.interactDialog == null)
                {
                    this.interactDialog = (type, settings) =>
                    {
                        switch (type)
                        {
                            case InteractDialogTypes.Message:
                                return DialogService.ShowMessage((DialogMessageSettings)settings);
                            case InteractDialogTypes.NonModalMessage:
                                return DialogService.NonModalShowMessage((DialogMessageSettings)settings);
                            case InteractDialogTypes.Input:
                                return DialogService.RequestInput((DialogInputSettings)settings);
                            case InteractDialogTypes.InputInteger:
                                return DialogService.RequestInteger((DialogInputIntegerSettings)settings);
                            case InteractDialogTypes.SaveFile:
                                return DialogService.SaveFile((DialogFileSettings)settings);
                            case InteractDialogTypes.BrowseFile:
                                return DialogService.BrowseFile((DialogFileSettings)settings);
                        }
                        // Dialog types not listed above get null, which the callers in this class
                        // handle like a dismissed dialog.
                        return null;
                    };
                }
                return this.interactDialog;
            }

            set { this.interactDialog = value; }
        }

        /// <summary>
        /// Determines whether the device is a simulator or not
        /// </summary>
        public bool IsSimulator => this.Master.DeviceID.DevFamilyID == 0;

        /// <summary>
        /// Gets the type.
        /// </summary>
        public override string Type => "RuntimeTarget";

        /// <summary>
        /// Gets a list of available communication types.
        /// </summary>
        public virtual CommMasterTypes.CommTypes[] AvailableCommunicationTypes
        {
            // A new array is returned on each read. Derived targets can override the property to
            // offer a different set of types.
            get { return new CommMasterTypes.CommTypes[] { CommMasterTypes.CommTypes.TCP, CommMasterTypes.CommTypes.Serial, CommMasterTypes.CommTypes.Bluetooth }; }
        }

        /// <summary>
        /// Gets the available com ports.
        /// </summary>
        public string[] AvailableComPorts
        {
            get
            {
                // The serial service is resolved on every read, so the list reflects the ports
                // present right now. CmdUpdateAvailableComPorts raises a change for this property
                // to make bindings ask again.
                return IoC.Instance.Resolve<ISerialService>().GetAvailablePorts(new string[0]);
            }
        }

        private CommMasterTypes.CommTypes communicationType;

        /// <summary>
        /// Gets or sets the type of the communication.
        /// </summary>
        public CommMasterTypes.CommTypes CommunicationType
        {
            get { return this.communicationType; }
            set { this.SetProperty(ref this.communicationType, value); }
        }

        /// <summary>
        /// The detected devices.
        /// </summary>
        private IEnumerable<string> detectedDevices = EmptyDetectedDevices;
        /// <summary>
        /// Shared one-element list holding only DetectString. DetectedDevices shows it before any
        /// scan and after a scan finds nothing, and selecting that entry through HostItem starts a
        /// new scan.
        /// </summary>
        private static readonly string[] EmptyDetectedDevices = new string[] { DetectString };

        /// <summary>
        /// Gets the detected devices.
        /// </summary>
        public IEnumerable<string> DetectedDevices
        {
            get { return this.detectedDevices; }
            set { this.SetProperty(ref this.detectedDevices, value); }
        }

        /// <summary>
        /// The COM Port value to detect available hosts.
        /// </summary>
        public const string DetectString = "Detect ...";

        private string hostIP;

        /// <summary>
        /// Gets or sets host IP or name.
        /// </summary>
        public string HostIP
        {
            get { return this.hostIP; }
            set
            {
                // Null, empty and anything starting with DetectString are ignored, so the stored
                // host never becomes the Detect entry. An accepted value is copied to HostItem
                // too; for example, "Panel (hostA)" from a scan becomes both HostIP and the
                // selected item.
                if (!string.IsNullOrEmpty(value) && !value.StartsWith(DetectString))
                {
                    this.SetProperty(ref this.hostIP, value);
                    this.HostItem = value;
                }
            }
        }

        private string hostItem;

        /// <summary>
        /// Gets or sets host IP or name.
        /// </summary>
        public string HostItem
        {
            get { return this.hostItem; }
            set
            {
                // Choosing the Detect entry starts DetectDevices and leaves hostItem unchanged. If
                // the scan finds devices, it sets HostIP, which in turn sets HostItem.
                if (value == DetectString)
                {
                    this.DetectDevices();
                    return;
                }

                // The value is trimmed before storing, and null or blank values are dropped, so
                // the field keeps its last real entry. Unlike HostIP, setting this never changes
                // HostIP.
                if (value != null)
                {
                    value = value.Trim();
                }

                if (string.IsNullOrEmpty(value))
                {
                    return;
                }

                this.SetProperty(ref this.hostItem, value);
            }
        }

        private int hostPort;

        /// <summary>
        /// Gets or sets host communication port.
        /// </summary>
        public int HostPort
        {
            get { return this.hostPort; }
            set { this.SetProperty(ref this.hostPort, value); }
        }

        /// <summary>
        /// Gets a value indicating whether the host is localhost or not.
        /// </summary>
        public bool IsLocalhost
        {
            // Matches "localhost" ignoring case, or any host text containing the loopback literal,
            // so a discovery entry in "Name (address)" form also qualifies. The Contains call
            // needs HostIP to be non-null.
            get { return string.Compare(this.HostIP, DefaultHostName, true) == 0 || this.HostIP.Contains("127.0.0.1"); }
        }

        private CommMasterTypes.Baudrates serialBaudrate;

        /// <summary>
        /// Gets or sets serial baud rate.
        /// </summary>
        public CommMasterTypes.Baudrates SerialBaudrate
        {
            get { return this.serialBaudrate; }
            set { this.SetProperty(ref this.serialBaudrate, value); }
        }

        private string serialCOMPort;

        /// <summary>
        /// Gets or sets serial comm port.
        /// </summary>
        public string SerialCOMPort
        {
            get { return this.serialCOMPort; }
            set { this.SetProperty(ref this.serialCOMPort, value); }
        }

        /// <summary>
        /// Gets the first available serial port.
        /// </summary>
        /// <value>
        /// The first available serial port.
        /// </value>
        public string FirstAvailableSerialCOMPort
        {
            get
            {
                var serialPorts = this.AvailableComPorts;
                // Reads AvailableComPorts once, so the length test and the index use the same
                // list. Returns an empty string when no port exists.
                if (serialPorts.Length > 0)
                {
                    return serialPorts[0];
                }

                return string.Empty;
            }
        }

        private CommMasterTypes.Bits serialDataBits;

        /// <summary>
        /// Gets or sets serial data bits length.
        /// </summary>
        public CommMasterTypes.Bits SerialDataBits
        {
            get { return this.serialDataBits; }
            set { this.SetProperty(ref this.serialDataBits, value); }
        }

        private byte serialModbusNode;

        /// <summary>
        /// Gets or sets serial modbus node.
        /// </summary>
        public byte SerialModbusNode
        {
            get { return this.serialModbusNode; }
            set
            {
                // Values above 248 are clamped to 248, which equals DefaultSerialModbusNode
                // (0xF8); assigning 255, for example, stores 248. CheckConnectionParameters
                // separately refuses 0 before connecting.
                if (value > 248)
                {
                    value = 248;
                }

                this.SetProperty(ref this.serialModbusNode, value);
            }
        }

        private Parity serialParity;

        /// <summary>
        /// Gets or sets serial parity.
        /// </summary>
        public Parity SerialParity
        {
            get { return this.serialParity; }
            set { this.SetProperty(ref this.serialParity, value); }
        }

        private StopBits serialStopBits;

        /// <summary>
        /// Gets or sets serial stop bits.
        /// </summary>
        public StopBits SerialStopBits
        {
            get { return this.serialStopBits; }
            set { this.SetProperty(ref this.serialStopBits, value); }
        }

        private Guid bluetoothDeviceGuid;

        /// <summary>
        /// Gets or sets bluetooth device GUID.
        /// </summary>
        public Guid BluetoothDeviceGuid
        {
            get { return this.bluetoothDeviceGuid; }
            set { this.SetProperty(ref this.bluetoothDeviceGuid, value); }
        }

        private BluetoothPluginCore.IDevice bluetoothDevice;

        /// <summary>
        /// Gets or sets bluetooth device.
        /// </summary>
        public BluetoothPluginCore.IDevice BluetoothDevice
        {
            get { return this.bluetoothDevice; }
            set { this.SetProperty(ref this.bluetoothDevice, value); }
        }

        private string devBootVer;

        /// <summary>
        /// Gets device bootloader version.
        /// </summary>
        public string DevBootVer
        {
            get { return this.devBootVer; }
            protected set
            {
                this.SetProperty(ref this.devBootVer, value);
                // DevFormattedBootVer is derived from this field, so its change is raised here as
                // well. DevFwVer and DevOsVer pair with their formatted properties the same way.
                this.OnPropertyChanged(nameof(this.DevFormattedBootVer));
            }
        }

        /// <summary>
        /// Only used to allow simulations with custom device ids during development.
        /// </summary>
        public bool AllowUnknownDevice => File.Exists(Constants.AllowUnknownDevices);

        /// <summary>
        /// Gets device bootloader version.
        /// </summary>
        public string DevFormattedBootVer
        {
            // Prefixes the raw text with "v.", giving just "v." while the version is still null.
            get { return "v." + this.devBootVer; }
        }

        private string devFamily;

        /// <summary>
        /// Gets device family.
        /// </summary>
        public string DevFamily
        {
            get { return this.devFamily; }
            protected set { this.SetProperty(ref this.devFamily, value); }
        }

        private string devFwVer;

        /// <summary>
        /// Gets device fw version.
        /// </summary>
        public string DevFwVer
        {
            get { return this.devFwVer; }
            protected set
            {
                this.SetProperty(ref this.devFwVer, value);
                this.OnPropertyChanged(nameof(this.DevFormattedFwVer));
            }
        }

        /// <summary>
        /// Gets device firmware version.
        /// </summary>
        public string DevFormattedFwVer
        {
            get { return "v." + this.devFwVer; }
        }

        private string devModel;

        /// <summary>
        /// Gets device model.
        /// </summary>
        public string DevModel
        {
            get { return this.devModel; }
            protected set { this.SetProperty(ref this.devModel, value); }
        }

        private object devMoreInfo;

        /// <summary>
        /// Gets device more info.
        /// </summary>
        public object DevMoreInfo
        {
            get { return this.devMoreInfo; }
            protected set { this.SetProperty(ref this.devMoreInfo, value); }
        }

        private string devOsVer;

        /// <summary>
        /// Gets device operating system version.
        /// </summary>
        public string DevOsVer
        {
            get { return this.devOsVer; }
            protected set
            {
                this.SetProperty(ref this.devOsVer, value);
                this.OnPropertyChanged(nameof(this.DevFormattedOsVer));
            }
        }

        /// <summary>
        /// Gets device operating system version.
        /// </summary>
        public string DevFormattedOsVer
        {
            get { return "v." + this.devOsVer; }
        }

        private string devSize;

        /// <summary>
        /// Gets device size.
        /// </summary>
        public string HardwareDevSize
        {
            get { return this.devSize; }
            protected set { this.SetProperty(ref this.devSize, value); }
        }

        private string devUniqueID;

        /// <summary>
        /// Gets device unique ID.
        /// </summary>
        public string DevUniqueID
        {
            get { return this.devUniqueID; }
            protected set { this.SetProperty(ref this.devUniqueID, value); }
        }

        /// <summary>
        /// Gets STC Geometry CRC in HEX format.
        /// </summary>
        public string StcGeometry
        {
            get
            {
                // OnLine is tested first, so Master is not read while offline. A CRC whose flag is
                // missing from Status shows N/A. The value is eight uppercase hex digits, so a CRC
                // of 0x1A2B shows as 0x00001A2B. The four CRC properties below follow the same
                // pattern, each with its own flag.
                if (!this.OnLine || !this.Master.CommissioningCrcInfo.Status.HasFlag(CommMasterTypes.CommissioningCrcInfo.CrcTypes.StcCrc))
                {
                    return "N/A";
                }
                return "0x" + this.Master.CommissioningCrcInfo.StcGeometry.ToString("X8");
            }
        }

        /// <summary>
        /// Gets Profiles CRC in HEX format.
        /// </summary>
        public string ProfilesCrc
        {
            get
            {
                if (!this.OnLine || !this.Master.CommissioningCrcInfo.Status.HasFlag(CommMasterTypes.CommissioningCrcInfo.CrcTypes.ProfileV3Crc))
                {
                    return "N/A";
                }
                return "0x" + this.Master.CommissioningCrcInfo.ProfilesCrc.ToString("X8");
            }
        }

        /// <summary>
        /// Gets Variable Monitoring Descriptions CRC in HEX format,
        /// </summary>
        public string DescriptionsCrc
        {
            get
            {
                if (!this.OnLine || !this.Master.CommissioningCrcInfo.Status.HasFlag(CommMasterTypes.CommissioningCrcInfo.CrcTypes.DescriptionsCrc))
                {
                    return "N/A";
                }
                return "0x" + this.Master.CommissioningCrcInfo.DescriptionsCrc.ToString("X8");
            }
        }

        /// <summary>
        /// Gets BinConfigs CRC in HEX format,
        /// </summary>
        public string BinConfigsCrc
        {
            get
            {
                if (!this.OnLine || !this.Master.CommissioningCrcInfo.Status.HasFlag(CommMasterTypes.CommissioningCrcInfo.CrcTypes.BinCfgCrc))
                {
                    return "N/A";
                }
                return "0x" + this.Master.CommissioningCrcInfo.BinConfigsCrc.ToString("X8");
            }
        }

        /// <summary>
        /// Gets TextConfigs CRC in HEX format,
        /// </summary>
        public string TextConfigsCrc
        {
            get
            {
                if (!this.OnLine || !this.Master.CommissioningCrcInfo.Status.HasFlag(CommMasterTypes.CommissioningCrcInfo.CrcTypes.TextCfgCrc))
                {
                    return "N/A";
                }
                return "0x" + this.Master.CommissioningCrcInfo.TextConfigsCrc.ToString("X8");
            }
        }

        /// <summary>
        /// Gets Container Size.
        /// </summary>
        public string ContainerSize
        {
            get
            {
                // A size of zero also counts as no container. The KiB figure uses integer
                // division, so 5000 bytes reads "5000 Bytes (4 KiB)" and 1023 bytes reads "1023
                // Bytes (0 KiB)".
                if (!this.OnLine || this.Master.ContainerInfo.Size <= 0U)
                {
                    return "N/A";
                }
                return $"{this.Master.ContainerInfo.Size} Bytes ({this.Master.ContainerInfo.Size / 1024U} KiB)";
            }
        }

        /// <summary>
        /// Gets Container CRC  in HEX format.
        /// </summary>
        public string ContainerCrc
        {
            get
            {
                // The CRC is shown only under the same condition as ContainerSize, since both come
                // from the same ContainerInfo.
                if (!this.OnLine || this.Master.ContainerInfo.Size <= 0U)
                {
                    return "N/A";
                }
                return "0x" + this.Master.ContainerInfo.Crc.ToString("X8");
            }
        }

        /// <summary>
        /// Gets the name of the container signature.
        /// </summary>
        public string ContainerSignature
        {
            get
            {
                string value = "";
                object sig = null;
                // With no master or no signature option the text is "N/A".
                this.Master?.GetRTOption(CommMasterTypes.RTOptions.BinSignature, out sig);

                if (sig != null)
                {
                    value = Constants.GetSignatureName(((CommMasterTypes.SignatureInfo)sig).SignatureString);
                }
                else
                {
                    value = "N/A";
                }

                return value;
            }
        }

        private bool connectionRequest;

        /// <summary>
        /// Determines if there is a request to connect or not.
        /// </summary>
        public bool ConnectionRequest
        {
            // ConnectToRuntime sets this true before doing any work and leaves it true after a
            // successful connection, so another connect call returns false at once. Disconnect and
            // each failure path set it back to false.
            get { return connectionRequest; }
            set { this.SetProperty(ref this.connectionRequest, value); }
        }

        /// <summary>
        /// Connection error string.
        /// </summary>
        public string ConnectionError { get; private set; }

        /// <summary>
        /// Connection warning string.
        /// </summary>
        public string ConnectionWarning { get; private set; }

        ICommand cmdUpdateAvailableComPorts;

        /// <summary>
        /// Gets a command to update the com en available ports.
        /// </summary>
        public ICommand CmdUpdateAvailableComPorts
        {
            get
            {
                // Created on first read and cached. Executing it only raises a change for
                // AvailableComPorts, whose getter then queries the serial service again.
                return this.cmdUpdateAvailableComPorts ?? (this.cmdUpdateAvailableComPorts = new DelegateCommand(
                    () => this.OnPropertyChanged(nameof(AvailableComPorts))
                    ));
            }
        }

        #endregion

        /// <summary>
        /// Checks the device compatibility of the given file.
        /// </summary>
        /// <param name="fileName">Name of the file.</param>
        /// <param name="severe">if set to <c>true</c> it is not possible to continue the download.</param>
        /// <param name="result">The result message.</param>
        /// <param name="askToContinue">Indicates whether the user should be asked to download the application.</param>
        /// <returns></returns>
        public bool CheckDeviceCompatibility(string fileName, out bool severe, out string result, bool askToContinue = false)
        {
            severe = false;
            // These are the defaults: a compatible file returns true with severe false, and result
            // is either empty or holds only the continue-anyway text.
            result = string.Empty;

            if(this.Master == null)
            {
                // Without a master nothing can be checked, so the file is refused as severe with
                // an empty result text.
                severe = true;
                return false;
            }

            // Simulators skip every check below, including the file-size check against device ROM.
            if(this.IsSimulator)
            {
                return true;
            }

            // Device limits come from the target info of the connected family and model. They are
            // compared with the file's required-sizes block and with its byte length further down.
            var deviceSizes = new ApplicationSizesInfo(this.TargetsInfoManager.GetTargetInfo((int)this.Master.DeviceID.DevFamilyID, (int)this.Master.DeviceID.DevModelID));
            var compatible = true;
            var mgr = new CCFileManager();
            var contents = new List<string>();

            mgr.Init();
            // The file is parsed as a block container and blocks are looked up by code and
            // subcode. A block that is absent simply skips its check.
            mgr.ReadFile(fileName);
            var binBlock = mgr.GetBlock(953, 9);
            if(binBlock != null)
            {
                var binaryAppInfo = new BinaryAppInfo(binBlock.Data);

                // Project Id Check
                if (this.Master.GetRTOption(CommMasterTypes.RTOptions.BinSignature, out object sig).IsNullOrEmpty())
                {
                    // GetRTOption reports errors as a string, so an empty result means the device
                    // returned its signature. Only then is it compared, ignoring case, with the
                    // file's project id in the 32-digit "N" form. A mismatch is severe unless
                    // askToContinue is true, and the message names the signature already on the
                    // device.
                    var signature = (CommMasterTypes.SignatureInfo)sig;
                    if(string.Compare(signature.SignatureString, binaryAppInfo.ProjectId.ToString("N"), true) != 0)
                    {
                        severe = !askToContinue;
                        contents.Add(string.Format(TargetingStrings.DeviceHasSignature, Constants.GetSignatureName(signature.SignatureString)));
                        compatible = false;
                    }
                }
            }

            // The required sizes block is compared against the device limits. With askToContinue
            // the mismatch is only a warning and the sizes that exceed are added; otherwise it is
            // severe and the "not suitable" text is added.
            var appSizes = mgr.GetBlock(957, 1);
            if(appSizes != null)
            {
                var requiredSizes = new ApplicationSizesInfo(appSizes.Data);
                if(requiredSizes.GreaterThan(deviceSizes, out string info))
                {
                    if(askToContinue)
                    {
                        severe = false;
                        contents.Add(info);
                    }
                    else
                    {
                        severe = true;
                        contents.Add(TargetingStrings.TargetNotSuitable);
                    }
                    compatible = false;
                }
            }

            // This check overrides everything gathered above. A file longer than device ROM
            // returns false at once, with only the size message as result and severe set, even
            // when askToContinue is true.
            if(new FileInfo(fileName).Length > deviceSizes.Rom)
            {
                result = TargetingStrings.FileSizeExceedsDeviceMemory;
                severe = true;
                return false;
            }

            if (askToContinue)
            {
                // Added even when every check passed, so with askToContinue a compatible file
                // still returns a non-empty result. FullDownload reads the result only when the
                // method returns false.
                contents.Add(TargetingStrings.Continueanyway);
            }

            // Messages are joined one per line. For example, a signature mismatch plus an
            // oversized block with askToContinue gives the signature line, the size details and
            // the continue-anyway line.
            result = string.Join(Environment.NewLine, contents.ToArray());
            return compatible;
        }

        public void Connect(int retries, bool hideUI = true)
        {
            // Makes up to retries attempts through Connect(). With retries 3 and every attempt
            // failing, attempts 1/3 to 3/3 are logged, then the fourth pass logs the final failure
            // and stops; with retries 0 no attempt is made.
            var nretries = 0;
            var backupHideUI = this.HideUserInterface;

            // Dialogs are hidden for the attempts by default, and the earlier flag value is
            // restored after the loop. Because the setter replaces InteractDialog, any delegate
            // assigned before this call is replaced when the flag is restored.
            this.HideUserInterface = hideUI;
            while (true)
            {
                nretries++;
                if (nretries > retries)
                {
                    this.LoggerService.Info("Failed to connect to target");
                    break;
                }

                if (this.Connect())
                {
                    break;
                }

                this.LoggerService.Info($"Failed to connect to target(attempt {nretries}/ {retries})");
            }
            this.HideUserInterface = backupHideUI;
        }

        /// <summary>
        /// Smart download of binary.
        /// </summary>
        /// <param name="binaryData">Binary data.</param>
        /// <param name="operation">Operation to be used as progress monitor. If null, will not be used.</param>
        /// <param name="onWarning">Receives a warning string if some problem occurred during the download file. Must not be null.
        /// </param>
        /// <param name="onProcess">Download process bypass. To gracefully stop the process returns true, false otherwise.</param>
        public string FullDownloadSmart(byte[] binaryData, LoadingOperation operation = null, Action<string> onWarning = null, CommMasterTypes.OnDownloadProcessDelegate onProcess = null)
        {
            try
            {
                // SmartDownloader is given this target and FullDownload as the method it calls to
                // download, so FullDownload's compatibility check and dialogs apply to what it
                // sends.
                var smartDownloader = new SmartDownloader(binaryData, this, this.FullDownload);
                return smartDownloader.SmartDownload(operation, onProcess, onWarning);
            }
            catch (Exception ex)
            {
                // Any exception drops the connection and is turned into the returned message
                // instead of propagating to the caller.
                this.Disconnect();
                return "Unexpected exception during Smart Download: " + ex.Message;
            }
            finally
            {
                // Runs on every exit. On the exception path Disconnect has already cleared OnLine,
                // so device info is refreshed only when the connection survived.
                if (this.OnLine)
                {
                    this.UpdateDevInfo();
                }
            }
        }

        /// <summary>
        /// Smart download of binary.
        /// </summary>
        /// <param name="filename">Path to binary.</param>
        /// <param name="operation">Operation to be used as progress monitor. If null, will not be used.</param>
        /// <param name="onWarning">Receives a warning string if some problem occurred during the download file. Must not be null.
        /// </param>
        /// <param name="onProcess">Download process bypass. To gracefully stop the process returns true, false otherwise.</param>
        public string FullDownloadSmart(string filename, LoadingOperation operation = null, Action<string> onWarning = null, CommMasterTypes.OnDownloadProcessDelegate onProcess = null)
        {
            // The whole file is read into memory and passed to the byte-array overload, so a
            // missing or unreadable file throws here, outside that overload's try block.
            return this.FullDownloadSmart(File.ReadAllBytes(filename), operation, onWarning, onProcess);
        }

        /// <summary>
        /// Full Downloads and ru the binary file.
        /// </summary>
        /// <param name="fileName">Filename of binary file</param>
        /// <param name="operation">Operation to be used as progress monitor. If null, will not be used.</param>
        /// <param name="onProcess">Used to receive the full download progress, to bypass, return true, false otherwise.</param>
        /// <param name="downloadPackageName">A name to the package being downloaded, usually used to provide detailed operation info</param>
        /// <param name="doNotLoadApp">do not load application</param>
        /// <returns></returns>
        public virtual string FullDownload(string fileName, LoadingOperation operation = null, CommMasterTypes.OnDownloadProcessDelegate onProcess = null, string downloadPackageName = null, bool doNotLoadApp = false, bool askToContinue = false)
        {
            // A non-severe incompatibility becomes a Yes/No question; a severe one becomes a
            // warning. Either way, a refusal returns the compatibility text in place of a download
            // result.
            if (!this.CheckDeviceCompatibility(fileName, out var severe, out var result, askToContinue))
            {
                if (severe)
                {
                    var settings = new DialogMessageSettings(result,
                        TargetingStrings.DevNotCompatibleTitle, DialogMessageType.Warning,
                        DialogButton.Ok);
                    this.InteractDialog(InteractDialogTypes.Message, settings);
                    return result;
                }

                var questionSettings = new DialogMessageSettings(result, TargetingStrings.DevNotCompatibleTitle, DialogMessageType.Exclamation, DialogButton.YesNo);
                // The answer is read as a nullable DialogResult, so a hidden UI (null) or any
                // other answer type aborts just as No does.
                var questionResult = this.InteractDialog(InteractDialogTypes.Message, questionSettings) as DialogResult?;
                if (!questionResult.HasValue || questionResult.Value == DialogResult.No)
                {
                    return result;
                }
            }

            // Starts at 1 only as the initial progress maximum. NewSize replaces it with the real
            // size, which then scales progress in KiB.
            var fileSize = 1;
            IDialog bypassRequest = null;

            // The state pushed here is popped after OnFullDownload returns. Whether it can be
            // cancelled is copied from the caller's operation, and false is used when there is
            // none.
            operation?.PushState(string.Format(TargetingStrings.FullDownloadDownloading_0, downloadPackageName), 0, fileSize, operation?.Cancelable ?? false,
            operation?.ProgressFormat);

            // This is the start of the permission-wait clock. File_Sent resets it, so the bypass
            // prompt appears only after more than one second of WaitPermission counted from the
            // moment the file was sent.
            var startTime = DateTime.Now;
            // The callback returns true to ask the master to bypass the permission wait or to
            // abort, depending on the status. Statuses that return early never reach onProcess;
            // those that break out of the switch are passed on to it.
            result = this.OnFullDownload(fileName, info =>
                                                   {
                                                       switch (info.Status)
                                                       {
                                                           case CommMasterTypes.DownloadStatus.Stop_All_Background_Communication:
                                                               if (operation != null)
                                                               {
                                                                   operation.Message = TargetingStrings.StopAllBackgroundCommunicationWithTarget;
                                                               }

                                                               break;
                                                           case CommMasterTypes.DownloadStatus.NewSize:
                                                               fileSize = info.Amount;
                                                               break;
                                                           case CommMasterTypes.DownloadStatus.File_Sent:
                                                               startTime = DateTime.Now;
                                                               break;
                                                           case CommMasterTypes.DownloadStatus.WaitPermission:
                                                               // The non-modal prompt is created at most once while
                                                               // it is open, and only after the one-second grace
                                                               // period. Later WaitPermission reports just poll its
                                                               // Result.
                                                               if (bypassRequest == null)
                                                               {
                                                                   if (DateTime.Now.Subtract(startTime).TotalSeconds > 1)
                                                                   {
                                                                       var settings = new DialogMessageSettings(string.Format(TargetingStrings.DownloadPermissionWait, TargetingStrings.DownloadAbort, TargetingStrings.DownloadBypass),
                                                                           TargetingStrings.DownloadPermissionWaitTitle, DialogMessageType.Question, DialogButton.YesNo, null,
                                                                           new[] { TargetingStrings.DownloadBypass, TargetingStrings.DownloadAbort });
                                                                       settings.HasCloseButton = false;

                                                                       // The dialog service returns the open dialog as
                                                                       // IDialog. With a hidden UI the answer is null, so
                                                                       // no prompt exists and WaitPermission never asks for
                                                                       // a bypass itself.
                                                                       bypassRequest = this.InteractDialog(InteractDialogTypes.NonModalMessage, settings)
                                                                           as IDialog;
                                                                       if (bypassRequest != null)
                                                                       {
                                                                           bypassRequest.AppearForeground();
                                                                       }
                                                                   }
                                                               }

                                                               // Yes is treated as the bypass button and No as
                                                               // abort (see the Canceled case). A Yes closes the
                                                               // prompt, forgets it and returns true to bypass the
                                                               // permission wait.
                                                               if (bypassRequest != null && bypassRequest.Result == DialogResult.Yes)
                                                               {
                                                                   bypassRequest.Disappear();
                                                                   bypassRequest = null;
                                                                   // Bypass permission request
                                                                   return true;
                                                               }
                                                               else
                                                               {
                                                                   break;
                                                               }

                                                           case CommMasterTypes.DownloadStatus.Permission:
                                                               // The device granted permission, so any open bypass
                                                               // prompt is closed and forgotten and cannot act
                                                               // later.
                                                               if (bypassRequest != null)
                                                               {
                                                                   bypassRequest.Disappear();
                                                                   bypassRequest = null;
                                                               }

                                                               break;
                                                           case CommMasterTypes.DownloadStatus.PermissionDenied:
                                                               if (bypassRequest != null)
                                                               {
                                                                   bypassRequest.Disappear();
                                                                   bypassRequest = null;
                                                               }

                                                               // After a denial, a modal Yes/No question decides.
                                                               // Yes returns true to bypass; No, a dismissed dialog
                                                               // or a hidden UI returns false.
                                                               var deniedSettings = new DialogMessageSettings(string.Format(TargetingStrings.DownloadPermissionDenied, TargetingStrings.DownloadAbort, TargetingStrings.DownloadBypass),
                                                                                                         TargetingStrings.DownloadPermissionDeniedTitle, DialogMessageType.Question, DialogButton.YesNo, null,
                                                                                                         new[] { TargetingStrings.DownloadBypass, TargetingStrings.DownloadAbort });
                                                               deniedSettings.HasCloseButton = false;

                                                               var deniedAnswer = this.InteractDialog(InteractDialogTypes.Message, deniedSettings) as DialogResult?;
                                                               // Bypass permission request
                                                               return deniedAnswer.HasValue && deniedAnswer.Value == DialogResult.Yes;
                                                           case CommMasterTypes.DownloadStatus.Message:
                                                               if (operation != null)
                                                               {
                                                                   operation.Message = info.Message;
                                                               }

                                                               break;

                                                           case CommMasterTypes.DownloadStatus.File_Send:
                                                               if (operation != null)
                                                               {
                                                                   operation.Message = string.Format(TargetingStrings.FullDownloadDownloading_0, downloadPackageName);
                                                               }

                                                               break;
                                                           case CommMasterTypes.DownloadStatus.File_Sent_WaitingApplicationResponse:
                                                               if (operation != null)
                                                               {
                                                                   operation.Message = string.Format(TargetingStrings.FullDownloadDownloading_0, downloadPackageName);
                                                                   // Progress is shown in KiB using integer division.
                                                                   // For example, Amount 4096 with fileSize 10240 shows
                                                                   // 4 of 10, and sizes under 1024 show 0.
                                                                   operation.UpdateProgress(info.Amount / 1024, fileSize / 1024);
                                                               }

                                                               break;
                                                           case CommMasterTypes.DownloadStatus.FileDownloading_Done:

                                                               if (operation != null)
                                                               {
                                                                   operation.Message = string.Format(TargetingStrings.FullDownloadDownloadingCompleted_0, downloadPackageName);
                                                               }

                                                               break;
                                                           case CommMasterTypes.DownloadStatus.Loading_App_Wait:
                                                               if (operation != null)
                                                               {
                                                                   operation.Message = TargetingStrings.SynchronizingWithTarget;
                                                               }

                                                               break;
                                                           // Returns true to abort in two cases: the open
                                                           // prompt was answered No, or no prompt is open and
                                                           // the user cancelled the operation. While a prompt
                                                           // is open but unanswered, the operation's cancel
                                                           // flag is not consulted.
                                                           case CommMasterTypes.DownloadStatus.Canceled:
                                                               if (bypassRequest != null)
                                                               {
                                                                   if (bypassRequest.Result == DialogResult.No)
                                                                   {
                                                                       bypassRequest.Disappear();
                                                                       bypassRequest = null;
                                                                       // Abort the download
                                                                       return true;
                                                                   }
                                                               }
                                                               else if (operation != null && operation.IsCanceled)
                                                               {
                                                                   return true;
                                                               }

                                                               break;

                                                           case CommMasterTypes.DownloadStatus.Fail:
                                                               // The failure is shown in a dialog, and the status
                                                               // then still goes to onProcess like the other
                                                               // statuses that break.
                                                               var failedSettings = new DialogMessageSettings(
                                                                   string.Join(Environment.NewLine, TargetingStrings.FullDownloadFailedMsg, "", info.Message),
                                                                   TargetingStrings.FullDownloadFailedTitle, DialogMessageType.Warning, DialogButton.Ok);
                                                               this.InteractDialog(InteractDialogTypes.Message, failedSettings);
                                                               break;
                                                       }

                                                       // Reached only by statuses that broke out of the
                                                       // switch. The caller's onProcess gets the final say,
                                                       // and its answer is returned unchanged.
                                                       var bypass = false;
                                                       if (onProcess != null)
                                                       {
                                                           bypass = onProcess(info);
                                                       }
                                                       return bypass;
                                                   }, doNotLoadApp);

            // PopState matches the PushState above. UpdatePropertyChanged then refreshes the CRC
            // and container texts, which read the master live.
            operation?.PopState();
            this.UpdatePropertyChanged();
            return result;
        }

        /// <summary>
        /// Dump binary asynchronously.
        /// </summary>
        /// <param name="fileName">Name of the file.</param>
        /// <returns>Result task.</returns>
        public Task DumpAsync(string fileName)
        {
            // The whole dump runs inside ExecuteOperationAsync, so the returned task completes
            // after the file is saved or a step stops. A GetFwVer error stops silently, while
            // RetrieveAppData shows its own dialog for errors other than cancellation.
            var operation = new LoadingOperation(TargetingStrings.DumpingTarget,
                TargetingStrings.DumpingTarget_PleaseWait, 1000);
            return this.LoadingService.ExecuteOperationAsync(operation, () =>
            {
                // GetFwVer reports errors as a non-empty string. On error nothing is written and
                // no dialog appears.
                if (!this.Master.GetFwVer(out CommMasterTypes.FwVer version).IsNullOrEmpty())
                {
                    return;
                }

                if (!this.RetrieveAppData(operation, out var content))
                {
                    return;
                }

                var mgr = new CCFileManager();
                mgr.Init();
                mgr.ReadStream(new MemoryStream(content));
                // The uploaded application is reparsed and its version blocks rebuilt. Blocks 5,
                // 176, 6/1 and 177/1 are removed, then 6/1 and 177/1 are added with the OS and
                // boot versions from GetFwVer, encoded by BitConverter in machine byte order.
                // Removing first keeps a single copy of each added block.
                mgr.RemoveAnyBlock(5);
                mgr.RemoveAnyBlock(176);
                mgr.RemoveAnyBlock(6, 1);
                mgr.RemoveAnyBlock(177, 1);
                mgr.AddBlock(new CCBlock(6, 1, BitConverter.GetBytes(version.OsVer)));
                mgr.AddBlock(new CCBlock(177, 1, BitConverter.GetBytes(version.BootVer)));

                mgr.FileName = fileName;
                // SaveFile signals success with a null or empty string. The outcome is reported in
                // an information or a warning dialog.
                if (string.IsNullOrEmpty(mgr.SaveFile(OutputType.Binary)))
                {
                    var settings = new DialogMessageSettings(TargetingStrings.DumpOkMsg,
                        TargetingStrings.DumpOkTitle, DialogMessageType.Information, DialogButton.Ok);

                    this.InteractDialog(InteractDialogTypes.Message, settings);
                }
                else
                {
                    var settings = new DialogMessageSettings(TargetingStrings.DumpFailMsg,
                        TargetingStrings.DumpFailTitle, DialogMessageType.Warning, DialogButton.Ok);

                    this.InteractDialog(InteractDialogTypes.Message, settings);
                }
            });
        }

        /// <summary>
        /// Upload a block to a temporary file. Or use the cache to get results.
        /// </summary>
        /// <param name="code"></param>
        /// <param name="subcode"></param>
        /// <param name="extension"></param>
        /// <param name="operation"></param>
        /// <returns></returns>
        public string GetOrUploadBlock(int code, int subcode, string extension, LoadingOperation operation = null)
        {
            // Get the header, partial upload since we just want to retrieve the CRC and payload size
            var error = this.Master.FullUpload(CommMasterTypes.UploadTypes.BlockF, out var header,
                () => false,
                ProcessCall, ProcessCall, code, subcode, 0, CompressionHeader.Size);

            // The header-only upload above reports cancellation through ProcessCall. If
            // cancellation is seen at this point, null is returned before any cache lookup.
            if (operation != null && operation.IsCanceled)
            {
                return null;
            }

            // Any upload error or an empty header ends with null. Like every other failure or
            // cancellation in this method, it produces no result file.
            if (!string.IsNullOrEmpty(error) || header == null || header.Length == 0)
            {
                return null;
            }

            // Parse returns null for bytes it cannot read as a header, which also ends with null.
            var compressionHeader = CompressionHeader.Parse(header);
            if (compressionHeader == null)
            {
                return null;
            }

            // The key joins the header's Guid, the hex dump of the payload-size bytes, the hex
            // dump of the payload-CRC bytes (dashes removed) and the extension, or ".cache" when
            // it is null. For example, Guid G, size bytes 00 01 00 00 and CRC bytes 78 56 34 12
            // give "G#00010000#78563412.cache". The same block on the device therefore maps to the
            // same cache entry.
            var cacheKey = $"{compressionHeader.Guid}#{BitConverter.ToString(BitConverter.GetBytes(compressionHeader.SizePayload)).Replace("-", "")}#{BitConverter.ToString(BitConverter.GetBytes(compressionHeader.CrcPayload)).Replace("-", "")}{extension ?? ".cache"}";
            var cacheDir = PathUtils.Combine(this.PlatformService.ApplicationDataDirectory, "FileCache");

            // Entries live under FileCache in the application data directory. A hit returns the
            // cached path without uploading the payload.
            var cacheMgr = new FileCacheManager(cacheDir, 30);
            var cacheFile = cacheMgr.Retrieve(cacheKey);

            if (!string.IsNullOrEmpty(cacheFile))
            {
                return cacheFile;
            }

            // Without a caller operation, a private cancelable one is created so the progress
            // callbacks have something to update. Nothing outside this method can cancel it.
            if (operation == null)
            {
                operation = new LoadingOperation("", "", 1000)
                {
                    Cancelable = true
                };
            }

            // The pushed state is popped in finally, so every return inside the try leaves the
            // operation's state stack as it was.
            operation.PushState(null, null, null, operation.Cancelable, null);
            try
            {
                // Get whatever pending content
                // Do not call Master.IgnorePermission() since the containers should be at the end.
                error = this.Master.FullUpload(CommMasterTypes.UploadTypes.BlockF, out var content,
                                       () => operation.IsCanceled,
                                       (progress, total) =>
                                       {
                                           // Both progress callbacks update the operation and turn
                                           // a user cancel into OpCancelled, which stops the
                                           // upload.
                                           operation.UpdateProgress(progress, total);
                                           if (!operation.IsCanceled)
                                           {
                                               return Err.NoError;
                                           }

                                           return Err.OpCancelled;
                                       },
                                       (progress, total) =>
                                       {
                                           operation.UpdateProgress(progress, total);
                                           if (!operation.IsCanceled)
                                           {
                                               return Err.NoError;
                                           }

                                           return Err.OpCancelled;
                                       }, code, subcode, CompressionHeader.Size, 0);

                if (operation != null && operation.IsCanceled)
                {
                    return null;
                }
                if (!string.IsNullOrEmpty(error))
                {
                    return null;
                }

                // The header bytes are put back in front of the remaining content, so Decompress
                // receives the complete compressed block: CompressionHeader.Size bytes of header
                // followed by content.Length bytes.
                var concatBytes = new byte[header.Length + content.Length];
                header.CopyTo(concatBytes, 0);
                content.CopyTo(concatBytes, header.Length);
                var payload = CompressionHeader.Decompress(concatBytes);

                if (payload == null)
                {
                    return null;
                }

                // Store writes the decompressed payload under the key, and the path it returns is
                // what this method returns.
                cacheFile = cacheMgr.Store(cacheKey, payload);
            }
            finally
            {
                operation.PopState();
            }

            return cacheFile;

            // Used for the header upload, where no progress is shown. It reads the operation
            // variable at call time, which then still holds the caller's operation or null.
            Err ProcessCall(int progress, int total)
            {
                if (!(operation?.IsCanceled ?? false))
                {
                    return Err.NoError;
                }

                return Err.OpCancelled;
            }
        }

        /// <summary>
        /// Retrieves the application present in device.
        /// </summary>
        /// <param name="operation">Loading operation to show progress.</param>
        /// <param name="bytes">The application content.</param>
        /// <returns>True, if operation completed without issues, false otherwise.</returns>
        public bool RetrieveAppData(LoadingOperation operation, out byte[] bytes)
        {
            bytes = null;

            // operation must not be null. It shows KB progress from 0 to 1 until the first
            // callback supplies totals, and it is popped before any error dialog appears.
            operation.PushState(TargetingStrings.UploadAppFromDevice_PleaseWait, 0, 1, true, "{0:0.#}/{1:0.#} KB");
            var result = this.Master.FullUpload(CommMasterTypes.UploadTypes.Application, out bytes,
                                   () => operation.IsCanceled,
                                   (progress, total) =>
                                   {
                                       // Bytes are shown as KB with one decimal; for example,
                                       // 153600 of 307200 bytes shows 150/300 KB.
                                       operation.UpdateProgress(progress / 1024.0, total / 1024.0);
                                       if (!operation.IsCanceled)
                                       {
                                           return Err.NoError;
                                       }

                                       return Err.OpCancelled;
                                   },
                                   (progress, total) =>
                                   {
                                       operation.UpdateProgress(progress / 1024.0, total / 1024.0);
                                       if (!operation.IsCanceled)
                                       {
                                           return Err.NoError;
                                       }

                                       return Err.OpCancelled;
                                   }, 0, 0, 0, 0);

            operation.PopState();
            if (string.IsNullOrEmpty(result))
            {
                return true;
            }

            // A user cancel is recognised by comparing the error text with OpCancelled's
            // description and returns false silently. Any other error is shown and also returns
            // false.
            if (result != CommErr.GetErrDescr(Err.OpCancelled))
            {
                var settings = new DialogMessageSettings(String.Format(TargetingStrings.Error_UploadingApp, result),
                    TargetingStrings.CannotUploadBinaryFile, DialogMessageType.Warning, DialogButton.Ok);

                this.InteractDialog(InteractDialogTypes.Message, settings);
            }

            return false;
        }

        /// <summary>
        /// Tries to read the binary device information from the device.
        /// </summary>
        /// <param name="binaryDeviceInfo">The binary device information, or null on failure.</param>
        /// <returns>True, if the information was read, false otherwise.</returns>
        public bool TryGetBinaryDeviceInfo(out BinaryDeviceInfo binaryDeviceInfo)
        {
            // Reads block 953/17 in one call with no progress or cancel. Any error text yields
            // false with a null result; otherwise the raw bytes are handed to BinaryDeviceInfo.
            if (!string.IsNullOrEmpty(this.Master.FullUpload(CommMasterTypes.UploadTypes.BlockF, out var binData,
                () => false,
                (progress, total) => Err.NoError,
                (progress, total) => Err.NoError, 953, 17, 0, 0)))
            {
                binaryDeviceInfo = null;
                return false;
            }

            binaryDeviceInfo = new BinaryDeviceInfo(binData);
            return true;
        }

        /// <summary>
        /// Uploads a snapshot.
        /// </summary>
        public string SnapshotUpload(int id, LoadingOperation operation, out byte[] content)
        {
            // The snapshot id is passed as the code argument, and the master's error text is
            // returned unchanged. operation may be null, in which case progress is not shown and
            // the upload cannot be cancelled from here.
            return this.Master.FullUpload(CommMasterTypes.UploadTypes.Snapshot, out content, () => operation?.IsCanceled ?? false,
                                          (progress, total) =>
                                          {
                                              operation?.UpdateProgress(progress, total);
                                              if (!(operation?.IsCanceled ?? false))
                                              {
                                                  return Err.NoError;
                                              }

                                              return Err.OpCancelled;
                                          },
                                          (progress, total) =>
                                          {
                                              operation?.UpdateProgress(progress, total);
                                              if (!(operation?.IsCanceled ?? false))
                                              {
                                                  return Err.NoError;
                                              }

                                              return Err.OpCancelled;
                                          }, id, 0, 0, 0);
        }

        public void ClearMonitoring()
        {
            // Memory exists only after ConnectToMaster has run, hence the null check.
            // OnFullDownload calls this before every full download.
            this.Memory?.ClearReadSections();
        }

        /// <summary>
        /// Generalist connection function that chooses parameters according to user selection.
        /// </summary>
        /// <param name="channel">Communication channel to use.</param>
        /// <param name="password">Must be set only if application is currently encrypted.</param>
        /// <returns>True, if successfully connected, false otherwise.</returns>
        public bool Connect(ICommChannel channel = null, string password = "")
        {
            // The channel argument is used only for non-TCP types; see the private
            // ConnectToRuntime overload.
            return this.ConnectToRuntime(channel, password);
        }

        /// <summary>
        /// Disconnects from target runtime.
        /// </summary>
        /// <returns>True, if operation completed without issues, false otherwise.</returns>
        public override bool Disconnect()
        {
            // Cleared first and outside the lock, so even a call that loses the race for
            // disconnectLock allows a new connection attempt.
            this.ConnectionRequest = false;
            if(!Monitor.TryEnter(this.disconnectLock))
            {
                return false;
            }

            try
            {
                // OnDisconnect sends the before and after messages, stops monitoring and closes
                // the master; UpdateStatus then runs while the lock is still held.
                this.OnDisconnect();
                this.UpdateStatus(true, false);
            }
            finally
            {
                Monitor.Exit(this.disconnectLock);
            }

            return true;
        }

        /// <summary>
        /// Loads the target properties from an xml element.
        /// </summary>
        /// <param name="element">The xml element.</param>
        public override void LoadFromXml(XElement element)
        {
            // Let base load the common properties
            base.LoadFromXml(element);

            // Each setting passes its Default* constant as ElementValue's second argument. Values
            // still go through the property setters, so an empty host name is ignored by HostIP
            // and a stored modbus node above 248 is clamped.
            this.CommunicationType = element.ElementValue(XmlTag_CommunicationType, DefaultCommType);
            this.HostIP = element.ElementValue(XmlTag_HostName, DefaultHostName);
            this.HostPort = element.ElementValue(XmlTag_HostPort, DefaultHostPort);
            this.SerialCOMPort = element.ElementValue(XmlTag_SerialComPort, string.Empty);
            this.SerialBaudrate = element.ElementValue(XmlTag_SerialBaudrate, DefaultSerialBaudrate);
            this.SerialDataBits = element.ElementValue(XmlTag_SerialDataBits, DefaultSerialDataBits);
            this.SerialParity = element.ElementValue(XmlTag_SerialParity, DefaultSerialParity);
            this.SerialStopBits = element.ElementValue(XmlTag_SerialStopBits, DefaultSerialStopBits);
            this.SerialModbusNode = element.ElementValue(XmlTag_SerialModbusNode, DefaultSerialModbusNode);
            this.Encryption = element.ElementValue(XmlTag_EncryptionMode, DefaultEncryptionMode);
            // The binary password is read from the phone's secure storage; settings that still hold it as element
            // text load it from there.
            this.PasswordBinary = Xamarin.Essentials.SecureStorage.GetAsync(XmlTag_EncryptionPassword + ":" + this.Name).Result ?? element.ElementValue(XmlTag_EncryptionPassword, string.Empty);
        }

        /// <summary>
        /// Resets the target.
        /// </summary>
        public override void Reset()
        {
            // Only connection defaults are restored. CommunicationType, Encryption, the passwords
            // and the Bluetooth device are left unchanged.
            this.HostIP = DefaultHostName;
            this.HostPort = DefaultHostPort;
            this.SerialModbusNode = DefaultSerialModbusNode;
            this.SerialBaudrate = DefaultSerialBaudrate;
            this.SerialDataBits = DefaultSerialDataBits;
            this.SerialParity = DefaultSerialParity;
            this.SerialStopBits = DefaultSerialStopBits;

            var serialService = IoC.Instance.Resolve<ISerialService>();
            var serialPorts = serialService.GetAvailablePorts();
            // SerialCOMPort keeps its previous value when no port is present.
            if (serialPorts.Length > 0)
            {
                this.SerialCOMPort = serialPorts[0];
            }
        }

        /// <summary>
        /// Saves the target properties to an xml element.
        /// </summary>
        public override XElement SaveToXml()
        {
            // Let base load the common properties
            var element = base.SaveToXml();

            // Enum values are written through XElement's value conversion, that is by name, and
            // null strings become empty so every element is always present.
            element.Add(new XElement(XmlTag_CommunicationType, this.CommunicationType));
            element.Add(new XElement(XmlTag_HostName, this.HostIP ?? string.Empty));
            element.Add(new XElement(XmlTag_HostPort, this.HostPort));
            element.Add(new XElement(XmlTag_SerialComPort, this.SerialCOMPort ?? string.Empty));
            element.Add(new XElement(XmlTag_SerialBaudrate, this.SerialBaudrate));
            element.Add(new XElement(XmlTag_SerialDataBits, this.SerialDataBits));
            element.Add(new XElement(XmlTag_SerialParity, this.SerialParity));
            element.Add(new XElement(XmlTag_SerialStopBits, this.SerialStopBits));
            element.Add(new XElement(XmlTag_SerialModbusNode, this.SerialModbusNode));
            element.Add(new XElement(XmlTag_EncryptionMode, this.Encryption));
            // The binary password is kept in the phone's secure storage, not in the settings.
            Xamarin.Essentials.SecureStorage.SetAsync(XmlTag_EncryptionPassword + ":" + this.Name, this.PasswordBinary ?? string.Empty).Wait();

            return element;
        }

        /// <summary>
        /// Synchronizes the target.
        /// </summary>
        public override void Synchronize()
        {
            // Holding SyncRoot keeps the BeforeTargetUpdate, OnSynchronize and AfterTargetUpdate
            // sequence of one call from interleaving with another Synchronize call.
            lock (this.SyncRoot)
            {
                Messenger.Instance.Send(new TargetMessage(TargetOperation.BeforeTargetUpdate, this));
                this.OnSynchronize();
                Messenger.Instance.Send(new TargetMessage(TargetOperation.AfterTargetUpdate, this));
            }
        }

        /// <summary>
        /// Gets the controller features object used during controller connection.
        /// </summary>
        /// <returns></returns>
        protected virtual CommMasterTypes.ControllerFeatures GetControllerFeatures()
        {
            // Enable everything
            return CommMasterTypes.ControllerFeatures.BinaryOperations
                | CommMasterTypes.ControllerFeatures.FileUpload
                | CommMasterTypes.ControllerFeatures.SnapshotUprade
                | CommMasterTypes.ControllerFeatures.ApplicationUpload
                | CommMasterTypes.ControllerFeatures.ApplicationPartialUpload
                | CommMasterTypes.ControllerFeatures.FileDownload;
        }

        /// <summary>
        /// Target connection callback handler.
        /// </summary>
        protected void OnConnect()
        {
            // OnLine is set before Synchronize because OnSynchronize reads segment addresses only
            // while online. A snapshot connection also sets OnLineSnapshot.
            this.OnLine = true;
            this.OnLineSnapshot = this.CommunicationType == CommMasterTypes.CommTypes.Snapshot;

            this.Synchronize();
            // Monitoring starts after synchronization, then device details are refreshed.
            // UpdateDevInfo's result is not checked, so an unknown device stays connected after
            // its warning.
            this.Memory.ActiveMonitoring();
            this.UpdateDevInfo();

            var targetMessage = new TargetMessage(TargetOperation.Connection, this);
            Messenger.Instance.Send(targetMessage);

            // Any Connection subscriber can veto the connection by setting CancelOperation, which
            // disconnects at once.
            if (targetMessage.CancelOperation)
            {
                this.Disconnect();
            }
        }

        /// <summary>
        /// Target disconnection callback handler.
        /// </summary>
        protected virtual void OnDisconnect()
        {
            // The order is: announce, stop monitoring, detach the three master events, close the
            // master, mark offline, resynchronize, announce. Detaching first means events the
            // master raises afterwards no longer reach this target. Master and Memory are not
            // cleared, so their last values stay readable.
            Messenger.Instance.Send(new TargetMessage(TargetOperation.BeforeDisconnection, this));

            this.Memory?.DeactiveMonitoring();
            if (this.Master != null)
            {
                this.Master.OnConnection -= this.OnConnection;
                this.Master.OnConnectionLost -= this.OnConnectionLost;
                this.Master.OnConnectionClose -= this.OnConnectionClose;
                this.Master.Disconnect();
            }

            this.OnLine = false;
            this.OnLineSnapshot = false;

            this.Synchronize();
            Messenger.Instance.Send(new TargetMessage(TargetOperation.AfterDisconnection, this));
        }

        /// <summary>
        /// Full download callback handler.
        /// </summary>
        /// <param name="downloadProcess">Function that receives the download status and returns if the download shall be stopped.</param>
        /// <param name="fileName">Full path to binary application file.</param>
        /// <param name="doNotLoadApp">Flag to avoid application auto start.</param>
        protected virtual string OnFullDownload(string fileName, CommMasterTypes.OnDownloadProcessDelegate downloadProcess,
            bool doNotLoadApp = false)
        {
            // Monitoring read sections are cleared before the download starts.
            Messenger.Instance.Send(new TargetMessage(TargetOperation.BeforeFullDownload, this));
            this.ClearMonitoring();

            var settings = new CommMasterTypes.FullDownloadSettings(fileName)
            {
                DownloadProcess = info =>
                {
                    // The caller's callback runs first. OnFullDownloadProcess runs only when that
                    // callback did not return true, so a true from the caller also skips the
                    // internal monitoring handling for that status.
                    var bypass = false;
                    if (downloadProcess != null)
                    {
                        bypass = downloadProcess(info);
                    }
                    // Run the internal callback.
                    if (!bypass)
                    {
                        bypass = this.OnFullDownloadProcess(info, fileName);
                    }

                    return bypass;
                },
                Encryption = this.Master.DeviceFlags.HasFlag(CommMasterTypes.DevFlags.BinaryEncryptionEnabled) ? this.Encryption : CommMasterTypes.EncryptionType.None,
                DoNotLoadApp = doNotLoadApp,
                Password = this.PasswordBinary
            };
            // Encryption is sent only when the device reports BinaryEncryptionEnabled; otherwise
            // None is used, whatever this target's Encryption holds.
            var result = this.Master.FullDownloadProcedure(settings);

            Messenger.Instance.Send(new TargetMessage(TargetOperation.AfterFullDownload, this));
            return result;
        }

        /// <summary>
        /// Full download internal callback handler.
        /// </summary>
        /// <param name="info">Information regarding the state of the full download.</param>
        /// <param name="fileName">Name of the binary file.</param>
        protected virtual bool OnFullDownloadProcess(CommMasterTypes.DownloadProcessInfo info, string fileName)
        {
            // Stops monitoring when the master asks to stop background traffic, and on Done
            // resynchronizes and restarts monitoring. It never asks for a bypass.
            switch (info.Status)
            {
                case CommMasterTypes.DownloadStatus.Stop_All_Background_Communication:
                    this.Memory.DeactiveMonitoring();
                    break;
                case CommMasterTypes.DownloadStatus.Done:
                    this.Synchronize();
                    this.Memory.ActiveMonitoring();
                    break;

                case CommMasterTypes.DownloadStatus.Loading_App_Wait:
                    break;
            }

            return false;
        }

        /// <summary>
        /// Synchronizes the target callback handler.
        /// </summary>
        protected virtual void OnSynchronize()
        {
            // UpdateSegmentAddress's error text is dropped, so a failed memory query leaves the
            // previous SegmentAddress entries in place.
            this.UpdateStatus(true, false);
            if (this.OnLine)
            {
                this.UpdateSegmentAddress();
            }
        }

        /// <summary>
        /// Established a connection with the given Communication Master.
        /// </summary>
        /// <param name="master">Communications Master.</param>
        /// <param name="password">If non-empty, a new connection password is set. (The master will login automatically.)</param>
        /// <returns>True, if operation completed, false otherwise.</returns>
        protected bool ConnectToMaster(ICommMaster master, string password = "")
        {
            // The master, its events and a new CommMemory are set before connecting, so Disconnect
            // in the failure paths below can detach and close them. On failure they stay assigned,
            // which lets ConnectToRuntime inspect the failed master.
            this.Master = master;
            this.Master.OnConnection += this.OnConnection;
            this.Master.OnConnectionLost += this.OnConnectionLost;
            this.Master.OnConnectionClose += this.OnConnectionClose;
            this.Memory = new CommMemory(master);

            // The first attempt always uses no password. A password is used only when that attempt
            // fails and the device reports CommunicationEncryptionEnabled.
            var result = this.Master.Connect(out string warning, string.Empty);
            this.ConnectionError = result;
            this.ConnectionWarning = warning;

            // An unsupported version ends at once, without the error dialog shown for other
            // failures.
            if (!string.IsNullOrEmpty(result) && result == CommErr.GetErrDescr(Err.VersionNotSupported))
            {
                this.Disconnect();
                return false;
            }

            if (!string.IsNullOrEmpty(result) && this.Master.DeviceFlags.HasFlag(CommMasterTypes.DevFlags.CommunicationEncryptionEnabled))
            {
                // The password argument takes precedence; otherwise the user is asked. A cancelled
                // prompt or a hidden UI (null) disconnects and returns false.
                if (string.IsNullOrEmpty(password))
                {
                    var pRequest = new DialogInputSettings(ComponentsStrings.RequestPasswordInsert, ComponentsStrings.PasswordRequest, DialogInputType.Password);
                    password = this.InteractDialog(InteractDialogTypes.Input, pRequest) as string;
                }

                if (string.IsNullOrEmpty(password))
                {
                    this.Disconnect();
                    return false;
                }

                this.PasswordConnection = password;
                result = this.Master.Connect(out warning, password);
                this.ConnectionError = result;
                this.ConnectionWarning = warning;
            }

            // Any remaining error disconnects, posts a failure status, shows the error with a
            // caption that differs for snapshot connections, then clears the status again.
            if (!string.IsNullOrEmpty(result))
            {
                this.Disconnect();

                Messenger.Instance.Send(new StatusMessage(TargetingStrings.ConnectionFailed, true));

                var caption = this.CommunicationType != CommMasterTypes.CommTypes.Snapshot
                    ? string.Format(TargetingStrings.UnableToConnectToTarget, this.Name)
                    : string.Format(TargetingStrings.ConnectionToSnapshotFailed, result);

                var settings = new DialogMessageSettings(result, caption, DialogMessageType.Warning, DialogButton.Ok);

                this.InteractDialog(InteractDialogTypes.Message, settings);

                Messenger.Instance.Send(StatusMessage.Empty);

                return false;
            }

            // A warning does not block the connection: it is shown and true is returned.
            if (!string.IsNullOrEmpty(warning))
            {
                var settings = new DialogMessageSettings(warning, string.Format(TargetingStrings.WarningConnectToTarget, this.Name), DialogMessageType.Exclamation, DialogButton.Ok);

                this.InteractDialog(InteractDialogTypes.Message, settings);
            }

            return true;
        }

        /// <summary>
        /// As its name describes, it takes care of all of the logic for connecting to the runtime.
        /// </summary>
        /// <param name="channel">Communication channel to use, optional.</param>
        /// <param name="password">The device password can be optionally passed as argument.</param>
        bool ConnectToRuntime(ICommChannel channel, string password)
        {
            var result = false;

            // TCP always starts with no channel, so a passed channel is used only by the other
            // types. The additional timeout is 2500 for TCP and 500 for the rest, each with its
            // type's default encapsulation.
            if (this.CommunicationType == CommMasterTypes.CommTypes.TCP)
            {
                result = this.ConnectToRuntime(null, CommMasterTypes.CommEncapsulationTypes.Undefined, 2500, password);
            }
            else
            {
                result = this.ConnectToRuntime(channel, CommMasterTypes.CommEncapsulationTypes.Undefined, 500, password);
            }

            if (result)
            {
                return true;
            }

            // After a failure, ConnectToMaster has left the failed master in Master, and its
            // CommType, Encapsulation and TargetExtraData decide whether to retry. When Master is
            // not a CommMaster, false is returned without a retry.
            var masterConfig = this.Master as CommMaster;
            if (masterConfig == null)
            {
                return false;
            }

            // On simulator serialised with port running autodetect mode we have to retry connection.
            switch (masterConfig.CommType)
            {
                // For example, a TCP attempt with Frames fails and the master's extra data forces
                // Modbus, so one more attempt is made with Modbus and additional timeout 4000.
                // Serial retries once with Frames at 2000 and Usb at 4000. Every retry passes a
                // null channel.
                case CommMasterTypes.CommTypes.TCP:
                    if (masterConfig.TargetExtraData.ForceModbusEncapsulation &&
                        masterConfig.Encapsulation != CommMasterTypes.CommEncapsulationTypes.Modbus)
                    {
                        result = this.ConnectToRuntime(null, CommMasterTypes.CommEncapsulationTypes.Modbus, 4000, password);
                    }

                    break;
                case CommMasterTypes.CommTypes.Serial:
                    if (masterConfig.TargetExtraData.ForceFramesEncapsulation &&
                        masterConfig.Encapsulation != CommMasterTypes.CommEncapsulationTypes.Frames)
                    {
                        result = this.ConnectToRuntime(null, CommMasterTypes.CommEncapsulationTypes.Frames, 2000, password);
                    }

                    break;
                case CommMasterTypes.CommTypes.Usb:
                    if (masterConfig.TargetExtraData.ForceFramesEncapsulation &&
                        masterConfig.Encapsulation != CommMasterTypes.CommEncapsulationTypes.Frames)
                    {

                        result = this.ConnectToRuntime(null, CommMasterTypes.CommEncapsulationTypes.Frames, 4000, password);
                    }

                    break;
            }

            // Reached only when the first attempt failed, whatever the retry result, so the CRC
            // and container texts follow the new state.
            this.UpdatePropertyChanged();

            return result;
        }

        /// <summary>
        /// As its name describes, it takes care of all of the logic for connecting to the runtime.
        /// </summary>
        protected bool ConnectToRuntime(string password = "") => this.ConnectToRuntime(null, password);

        string CheckConnectionParameters()
        {
            // Returns null when the settings are usable, otherwise the message to show. Only TCP
            // and Serial have checks.
            switch (this.CommunicationType)
            {
                case CommMasterTypes.CommTypes.TCP:
                    if (string.IsNullOrEmpty(this.HostIP))
                    {
                        return TargetingStrings.InvalidHostName;
                    }

                    if (this.HostPort <= 0)
                    {
                        return TargetingStrings.InvalidHostPortNumber;
                    }

                    break;

                case CommMasterTypes.CommTypes.Serial:
                    if (string.IsNullOrEmpty(this.SerialCOMPort))
                    {
                        return TargetingStrings.InvalidSerialCOMPort;
                    }


                    // ExtractNumber's result for the port name must lie between 0 and 99, or the
                    // port is refused.
                    var value = this.SerialCOMPort.ExtractNumber();

                    if (value < 0 || value > 99)
                    {
                        return TargetingStrings.InvalidSerialCOMPort;
                    }

                    // A modbus node of 0 is refused.
                    if (this.SerialModbusNode <= 0 || this.SerialModbusNode > byte.MaxValue)
                    {
                        return TargetingStrings.InvalidSerialModbusNode;
                    }

                    // Enum.IsDefined catches numeric values outside the declared baud rates and
                    // bit lengths, such as ones cast from integers.
                    if (!Enum.IsDefined(typeof(CommMasterTypes.Baudrates), this.SerialBaudrate))
                    {
                        return TargetingStrings.InvalidSerialBaudRate;
                    }

                    if (!Enum.IsDefined(typeof(CommMasterTypes.Bits), this.SerialDataBits))
                    {
                        return TargetingStrings.InvalidSerialDataLength;
                    }

                    break;
            }

            return null;
        }

        /// <summary>
        /// As its name describes, it takes care of all of the logic for connecting to the runtime.
        /// </summary>
        /// <param name="channel">Communication channel to use, optional.</param>
        /// <param name="encapsulation">Encapsulation to try.</param>
        /// <param name="additionalTimeout">Additional timeout to include.</param>
        /// <param name="password">The device password can be optionally passed as argument.</param>
        bool ConnectToRuntime(ICommChannel channel, CommMasterTypes.CommEncapsulationTypes encapsulation, int additionalTimeout, string password = "")
        {
            // Rejects overlapping or repeated attempts. The flag stays true from here until a
            // failure path or Disconnect clears it, so calling connect while already connected
            // returns false.
            if (this.ConnectionRequest)
            {
                return false;
            }

            this.ConnectionRequest = true;

            // Undefined picks the type's default encapsulation: Frames for TCP, Modbus for Serial
            // and Usb, Bluetooth for Bluetooth. Other types keep Undefined.
            if (encapsulation == CommMasterTypes.CommEncapsulationTypes.Undefined)
            {
                switch (this.CommunicationType)
                {
                    case CommMasterTypes.CommTypes.TCP:
                        encapsulation = CommMasterTypes.CommEncapsulationTypes.Frames;
                        break;
                    case CommMasterTypes.CommTypes.Serial:
                    case CommMasterTypes.CommTypes.Usb:
                        encapsulation = CommMasterTypes.CommEncapsulationTypes.Modbus;
                        break;
                    case CommMasterTypes.CommTypes.Bluetooth:
                        encapsulation = CommMasterTypes.CommEncapsulationTypes.Bluetooth;
                        break;
                }
            }

            var error = this.CheckConnectionParameters();
            if (!string.IsNullOrEmpty(error))
            {
                // Invalid settings are shown and the request flag is released, so the user can
                // correct them and try again.
                var settings = new DialogMessageSettings(error, ComponentsStrings.Error, DialogMessageType.Warning, DialogButton.Ok);
                this.InteractDialog(InteractDialogTypes.Message, settings);
                this.ConnectionRequest = false;
                return false;
            }

            // Create CommMaster for communication access
            var tempMaster = new CommMaster(this.CommunicationType, encapsulation, channel, additionalTimeout);

            if (tempMaster.TcpConfiguration != null)
            {
                // Only needed on TCP/ IP connection, because multiple IP addresses
                // maybe reside on the same device.
                // If there are multiple IPs it is required to receive the correct one
                // automatically. If localhost is used, try it first, if the device
                // is not on localhost but we requested localhost try automatic connection as well.
                // Note that if there is only one instance connected to port 4122 of the device
                // will be connected.
                var hostIp = this.HostIP;
                if (!string.IsNullOrEmpty(hostIp))
                {
                    // A host from discovery has the form "Name (address)", so the text from the
                    // last '(' with the parentheses trimmed is used; "Panel (hostA)" becomes
                    // "hostA". A plain name is used as is.
                    var startIndex = hostIp.LastIndexOf('(');
                    if (startIndex >= 0)
                    {
                        hostIp = hostIp.Substring(startIndex).Trim('(', ')');
                    }
                }

                tempMaster.TcpConfiguration.HostName = hostIp;
                tempMaster.TcpConfiguration.HostPort = this.HostPort;
            }

            // Only the configurations the master created for its type are non-null. The modbus
            // node and controller features are applied for every type.
            if (tempMaster.SerialConfiguration != null)
            {
                tempMaster.SerialConfiguration.ComPort = this.SerialCOMPort;
                tempMaster.SerialConfiguration.BaudRate = this.SerialBaudrate;
                tempMaster.SerialConfiguration.DataBits = this.SerialDataBits;
                tempMaster.SerialConfiguration.Parity = this.SerialParity;
                tempMaster.SerialConfiguration.StopBits = this.SerialStopBits;
            }

            if (tempMaster.BLEConfiguration != null)
            {
                tempMaster.BLEConfiguration.DeviceGuid = this.BluetoothDeviceGuid;
                tempMaster.BLEConfiguration.Device = this.BluetoothDevice;
            }

            tempMaster.SetSerialModbusNode(this.SerialModbusNode);
            tempMaster.ControllerFeatures = this.GetControllerFeatures();

            // Connecting
            if (!this.ConnectToMaster(tempMaster, password))
            {
                // Failure releases the request flag so another attempt can be made;
                // ConnectToMaster has already handled the dialogs.
                this.ConnectionRequest = false;
                return false;
            }

            // Establish the connection
            this.OnConnect();
            return true;
        }

        /// <summary>
        /// Updates the detected devices.
        /// </summary>
        private async void DetectDevices()
        {
            // Prevent recursive search
            if (this.detectionInProgress)
            {
                return;
            }

            // The flag is set before awaiting, so selecting Detect again during a scan returns at
            // once. It is cleared only after the results are applied.
            this.detectionInProgress = true;

            IList<string> detectedDevices = null;
            var operation = new LoadingOperation(TargetingStrings.ScanningAvailableDevices, TargetingStrings.DetectingPleaseWait, 1000);
            await this.LoadingService.ExecuteOperationAsync(operation, () =>
            {
                // Each device found becomes "Name (address)", the form ConnectToRuntime later
                // parses, and DetectString is appended last so Detect stays selectable. No devices
                // gives the shared one-entry list.
                var devices = CommDiscovery.Discovery(2);
                if (devices.Length > 0)
                {
                    detectedDevices = new List<string>();
                    foreach (var device in devices)
                    {
                        detectedDevices.Add($"{device.Name} ({device.IPAddress})");
                    }
                    detectedDevices.Add(DetectString);
                }
                else
                {
                    detectedDevices = EmptyDetectedDevices;
                }
            });

            this.DetectedDevices = detectedDevices;
            // With at least one device, the list has more than one entry and its first entry is a
            // device, so that device is selected through HostIP. Otherwise HostItem is
            // re-announced unchanged so bindings read it again.
            if (detectedDevices.Count > 1 && !detectedDevices[0].StartsWith(DetectString))
            {
                this.HostIP = detectedDevices[0];
            }
            else
            {
                this.OnPropertyChanged(nameof(this.HostItem));
            }

            this.detectionInProgress = false;
        }

        /// <summary>
        /// Updates the device information.
        /// </summary>
        /// <returns></returns>
        private bool UpdateDevInfo()
        {
            // Family, model and board-size names come from the target info for the connected
            // device's family and model ids. A board-size id with no match yields an empty size
            // name.
            var targetInfo = this.TargetsInfoManager.GetTargetInfo((int)this.Master.DeviceID.DevFamilyID, (int)this.Master.DeviceID.DevModelID);
            // Check whether the information is available
            if (targetInfo != null)
            {
                this.DevFamily = targetInfo.Identity.Family.Name;
                this.DevModel = targetInfo.Identity.Model.Name;
                var boardSize = Array.Find(targetInfo.Identity.BoardSizes, item => item.Id == this.Master.DeviceID.BoardSizeID);
                this.HardwareDevSize = boardSize != null ? boardSize.Name : "";
            }
            else
            {
                this.DevFamily = "Unknown";
                this.DevModel = "Unknown";
                this.HardwareDevSize = "Unknown";
                // Unknown hardware is reported and the method stops here, before the version
                // fields are filled, unless the AllowUnknownDevice marker file exists or the
                // device is a simulator (family id 0).
                if (!this.AllowUnknownDevice && !this.IsSimulator)
                {
                    var settings = new DialogMessageSettings(string.Format(TargetingStrings.UnknownDevice, this.Master.DeviceID.DevModelID),
                        TargetingStrings.DevNotCompatibleTitle, DialogMessageType.Warning, DialogButton.Ok);
                    this.InteractDialog(InteractDialogTypes.Message, settings);
                    return false;
                }
            }

            // Simulators always show the family Simulator, overriding any name from the target
            // info.
            if (this.IsSimulator)
            {
                this.DevFamily = "Simulator";
            }

            // Update device version.
            this.DevUniqueID = $"{this.Master.DeviceID.ID:X16}";
            // The unique id was just written as 16 uppercase hex digits (for example, 0xABC gives
            // 0000000000000ABC). The three version texts come from DevVer.Format, and each setter
            // also refreshes its "v." form.
            this.DevFwVer = CommMasterTypes.DevVer.Format(this.Master.DeviceVer.Firmware);
            this.DevBootVer = CommMasterTypes.DevVer.Format(this.Master.DeviceVer.Bootloader);
            this.DevOsVer = CommMasterTypes.DevVer.Format(this.Master.DeviceVer.OS);

            var tempMoreInfo = this.Master.DeviceInfo.GetConfig(this.Master.DeviceID);

            // Only the two known more-info types are kept; anything else, including null, is
            // replaced by the no-info text.
            if (tempMoreInfo is CommMasterTypes.DevInfo.HWMoreInfoSim || tempMoreInfo is CommMasterTypes.DevInfo.HWMoreInfoStd)
            {
                this.DevMoreInfo = tempMoreInfo;
            }
            else
            {
                this.DevMoreInfo = TargetingStrings.NoMoreInfoAvailable;
            }

            return true;
        }

        private void UpdatePropertyChanged()
        {
            // Raises changes for the computed CRC and container texts, which read the master on
            // every get and have no backing fields.
            this.OnPropertyChanged(nameof(this.StcGeometry));
            this.OnPropertyChanged(nameof(this.ProfilesCrc));
            this.OnPropertyChanged(nameof(this.BinConfigsCrc));
            this.OnPropertyChanged(nameof(this.TextConfigsCrc));
            this.OnPropertyChanged(nameof(this.DescriptionsCrc));
            this.OnPropertyChanged(nameof(this.ContainerSize));
            this.OnPropertyChanged(nameof(this.ContainerCrc));
        }

        /// <summary>
        /// Updates the SegmentAddress variable.
        /// </summary>
        private string UpdateSegmentAddress()
        {
            // GetMemoryInfo returns an error text or an empty one. On error the dictionary keeps
            // its previous contents; otherwise it is cleared and refilled from MemoryInfo. Clear
            // must come first because Add throws on a key already present.
            var result = this.Master.GetMemoryInfo();

            if (!string.IsNullOrEmpty(result))
            {
                return result;
            }

            var memInfo = this.Master.MemoryInfo;

            this.SegmentAddress.Clear();
            this.SegmentAddress.Add(SegmentKind.Input, memInfo.InputAddress);
            this.SegmentAddress.Add(SegmentKind.Output, memInfo.OutputAddress);
            this.SegmentAddress.Add(SegmentKind.Memory, memInfo.MemoryAddress);
            this.SegmentAddress.Add(SegmentKind.Retain, memInfo.RetainAddress);
            this.SegmentAddress.Add(SegmentKind.Global, memInfo.GlobalAddress);
            this.SegmentAddress.Add(SegmentKind.Constant, memInfo.ConstantAddress);

            return null;
        }

        private void OnConnectionClose(object sender, EventArgs e)
        { }

        private void OnConnection(object sender, EventArgs e)
        { }

        private void OnConnectionLost(object sender, EventArgs e)
        {
            // A lost connection runs the normal Disconnect, so the before and after disconnection
            // messages are sent as for a user disconnect. The call returns without action if
            // another thread is already disconnecting.
            this.Disconnect();
        }

        private void OnConnectionTimeout(object sender, EventArgs e)
        { }
    }
}
