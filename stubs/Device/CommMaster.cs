// Stand-in for the controller's communication library: the controller link, served by a SimulatedController in
// memory. Only TCP to "localhost" or "127.0.0.1" (the controller at that port), Serial or Usb on
// SimulatedController.SerialPort and Bluetooth with no device id or SimulatedController.BluetoothId (the default one)
// reach a controller; every other host, port, id and link type fails with an error text. It makes no network calls.
namespace ObvaVex.Communication
{
    using System;
    using System.IO;

    /// <summary>
    /// The link to a simulated controller.
    /// </summary>
    public partial class CommMaster : ICommMaster
    {
        #region [Fields]

        /// <summary>Bytes per simulated transfer step.</summary>
        private const int ChunkSize = 4096;

        private SimulatedController controller;
        private byte modbusNode;

        #endregion

        #region [Construction]

        /// <summary>
        /// Initializes a new instance of the <see cref="CommMaster" /> class. The configuration of the link type is
        /// created (TCP: TcpConfiguration; Serial, Usb: SerialConfiguration; Bluetooth: BLEConfiguration), the others stay null.
        /// </summary>
        /// <param name="commType">The link type.</param>
        /// <param name="encapsulation">The framing.</param>
        /// <param name="channel">A caller-supplied transport; not used by the simulation.</param>
        /// <param name="extraTimeoutMs">Extra timeout in ms; the simulation answers at once.</param>
        public CommMaster(CommMasterTypes.CommTypes commType, CommMasterTypes.CommEncapsulationTypes encapsulation, ICommChannel channel, int extraTimeoutMs)
        {
            this.CommType = commType;
            this.Encapsulation = encapsulation;
            this.TcpConfiguration = commType == CommMasterTypes.CommTypes.TCP ? new CommMasterTypes.TcpConfiguration() : null;
            this.SerialConfiguration = commType == CommMasterTypes.CommTypes.Serial || commType == CommMasterTypes.CommTypes.Usb ? new CommMasterTypes.SerialConfiguration() : null;
            this.BLEConfiguration = commType == CommMasterTypes.CommTypes.Bluetooth ? new CommMasterTypes.BLEConfiguration() : null;
            this.DeviceInfo = new CommMasterTypes.DevInfo(this.ReadMoreInfo);
        }

        #endregion

        #region [Events]

        /// <inheritdoc />
        public event EventHandler OnConnection;

#pragma warning disable CS0067 // A simulated link is never lost.
        /// <inheritdoc />
        public event EventHandler OnConnectionLost;
#pragma warning restore CS0067

        /// <inheritdoc />
        public event EventHandler OnConnectionClose;

        #endregion

        #region [Properties]

        /// <summary>Gets the link type.</summary>
        public CommMasterTypes.CommTypes CommType { get; }

        /// <summary>Gets the framing.</summary>
        public CommMasterTypes.CommEncapsulationTypes Encapsulation { get; }

        /// <summary>Gets the TCP settings, or null for other link types.</summary>
        public CommMasterTypes.TcpConfiguration TcpConfiguration { get; }

        /// <summary>Gets the serial settings (Serial and Usb), or null for other link types.</summary>
        public CommMasterTypes.SerialConfiguration SerialConfiguration { get; }

        /// <summary>Gets the Bluetooth settings, or null for other link types.</summary>
        public CommMasterTypes.BLEConfiguration BLEConfiguration { get; }

        /// <summary>Gets the settings that decide the fallback framing; the simulator forces none.</summary>
        public CommMasterTypes.TargetExtraData TargetExtraData { get; } = new CommMasterTypes.TargetExtraData();

        /// <summary>Gets or sets the features enabled for the link.</summary>
        public CommMasterTypes.ControllerFeatures ControllerFeatures { get; set; }

        /// <inheritdoc />
        public CommMasterTypes.DeviceID DeviceID { get; private set; } = new CommMasterTypes.DeviceID();

        /// <inheritdoc />
        public CommMasterTypes.DevVer DeviceVer { get; private set; } = new CommMasterTypes.DevVer();

        /// <inheritdoc />
        public CommMasterTypes.DevFlags DeviceFlags { get; private set; }

        /// <inheritdoc />
        public CommMasterTypes.DevInfo DeviceInfo { get; }

        /// <inheritdoc />
        public CommMasterTypes.CommissioningCrcInfo CommissioningCrcInfo => this.controller?.GetCrcInfo() ?? new CommMasterTypes.CommissioningCrcInfo();

        /// <inheritdoc />
        public CommMasterTypes.ContainerInfo ContainerInfo => this.controller?.GetContainerInfo() ?? new CommMasterTypes.ContainerInfo();

        /// <inheritdoc />
        public CommMasterTypes.MemoryInfo MemoryInfo { get; private set; } = new CommMasterTypes.MemoryInfo();

        #endregion

        #region [Methods]

        /// <summary>
        /// Sets the Modbus node used with Modbus framing.
        /// </summary>
        /// <param name="node">The node.</param>
        public void SetSerialModbusNode(byte node) => this.modbusNode = node;

        /// <inheritdoc />
        public string Connect(out string warning, string password)
        {
            warning = null;
            if (this.controller != null)
            {
                return string.Empty;
            }

            SimulatedController reached;
            if (this.SerialConfiguration != null)
            {
                if (this.SerialConfiguration.ComPort != SimulatedController.SerialPort)
                {
                    return Error(Err.ConnectionFailed, $"no controller answers on {this.SerialConfiguration.ComPort} (the simulation serves {SimulatedController.SerialPort})");
                }

                reached = SimulatedController.Default;
            }
            else if (this.BLEConfiguration != null)
            {
                if (this.BLEConfiguration.DeviceGuid != Guid.Empty && this.BLEConfiguration.DeviceGuid != SimulatedController.BluetoothId)
                {
                    return Error(Err.ConnectionFailed, $"no controller answers as {this.BLEConfiguration.DeviceGuid} (the simulation serves {SimulatedController.BluetoothId})");
                }

                // The id of the device reached, as a link with no id finds it.
                this.BLEConfiguration.DeviceGuid = SimulatedController.BluetoothId;
                reached = SimulatedController.Default;
            }
            else if (this.CommType != CommMasterTypes.CommTypes.TCP)
            {
                return Error(Err.ConnectionFailed, $"no {this.CommType} controller exists in the simulation; use TCP to localhost or {SimulatedController.SerialPort}");
            }
            else
            {
                var host = this.TcpConfiguration.HostName ?? string.Empty;
                var port = this.TcpConfiguration.HostPort;
                if (!string.Equals(host, "localhost", StringComparison.OrdinalIgnoreCase) && host != "127.0.0.1")
                {
                    return Error(Err.ConnectionFailed, $"host '{host}' is not reachable (the simulation serves localhost only)");
                }

                reached = SimulatedController.Find(port);
                if (reached == null)
                {
                    return Error(Err.ConnectionFailed, $"no controller answers on {host}:{port}");
                }
            }

            lock (reached.SyncRoot)
            {
                this.DeviceFlags = reached.Flags;
                if (reached.Flags.HasFlag(CommMasterTypes.DevFlags.CommunicationEncryptionEnabled)
                    && !string.IsNullOrEmpty(reached.ConnectionPassword) && password != reached.ConnectionPassword)
                {
                    return Error(Err.WrongPassword);
                }

                var id = reached.DeviceID;
                var ver = reached.Versions;
                this.DeviceID = new CommMasterTypes.DeviceID { DevFamilyID = id.DevFamilyID, DevModelID = id.DevModelID, BoardSizeID = id.BoardSizeID, ID = id.ID };
                this.DeviceVer = new CommMasterTypes.DevVer { Firmware = ver.Firmware, Bootloader = ver.Bootloader, OS = ver.OS };
                reached.Connections++;
                this.controller = reached;
            }

            this.OnConnection?.Invoke(this, EventArgs.Empty);
            return string.Empty;
        }

        /// <inheritdoc />
        public void Disconnect()
        {
            var c = this.controller;
            if (c == null)
            {
                return;
            }

            lock (c.SyncRoot)
            {
                c.Connections--;
                this.controller = null;
            }

            this.OnConnectionClose?.Invoke(this, EventArgs.Empty);
        }

        /// <inheritdoc />
        public string GetRTOption(CommMasterTypes.RTOptions option, out object value)
        {
            value = null;
            var c = this.controller;
            if (c == null)
            {
                return Error(Err.NotConnected);
            }

            var signature = c.Signature;
            if (signature == null)
            {
                return Error(Err.NotFound, "the application has no signature");
            }

            value = new CommMasterTypes.SignatureInfo { SignatureString = signature };
            return string.Empty;
        }

        /// <inheritdoc />
        public string GetFwVer(out CommMasterTypes.FwVer version)
        {
            version = null;
            var c = this.controller;
            if (c == null)
            {
                return Error(Err.NotConnected);
            }

            lock (c.SyncRoot)
            {
                version = new CommMasterTypes.FwVer { OsVer = c.Versions.OS, BootVer = c.Versions.Bootloader };
            }

            return string.Empty;
        }

        /// <inheritdoc />
        public string GetMemoryInfo()
        {
            var c = this.controller;
            if (c == null)
            {
                return Error(Err.NotConnected);
            }

            lock (c.SyncRoot)
            {
                var m = c.Memory;
                this.MemoryInfo = new CommMasterTypes.MemoryInfo
                {
                    InputAddress = m.InputAddress, OutputAddress = m.OutputAddress, MemoryAddress = m.MemoryAddress,
                    RetainAddress = m.RetainAddress, GlobalAddress = m.GlobalAddress, ConstantAddress = m.ConstantAddress
                };
            }

            return string.Empty;
        }

        /// <inheritdoc />
        public string FullUpload(CommMasterTypes.UploadTypes type, out byte[] data, Func<bool> isCanceled, Func<int, int, Err> onPrepare, Func<int, int, Err> onTransfer, int code, int subcode, int offset, int length)
        {
            data = null;
            var c = this.controller;
            if (c == null)
            {
                return Error(Err.NotConnected);
            }

            byte[] source;
            string what;
            lock (c.SyncRoot)
            {
                switch (type)
                {
                    case CommMasterTypes.UploadTypes.Application:
                        source = c.Application;
                        what = "application";
                        break;
                    case CommMasterTypes.UploadTypes.BlockF:
                        c.Blocks.TryGetValue((code, subcode), out source);
                        what = $"block {code}/{subcode}";
                        break;
                    default:
                        c.Snapshots.TryGetValue(code, out source);
                        what = $"snapshot {code}";
                        break;
                }
            }

            if (source == null)
            {
                return Error(Err.NotFound, what);
            }

            if (offset < 0 || offset > source.Length || length < 0)
            {
                return Error(Err.NotFound, $"{what} has {source.Length} bytes, none at offset {offset}");
            }

            var count = length == 0 ? source.Length - offset : Math.Min(length, source.Length - offset);
            if (Stop(isCanceled, onPrepare, 0, count) || Stop(isCanceled, onPrepare, count, count) || Stop(isCanceled, onTransfer, 0, count))
            {
                return Error(Err.OpCancelled);
            }

            var result = new byte[count];
            for (var done = 0; done < count;)
            {
                var n = Math.Min(ChunkSize, count - done);
                Array.Copy(source, offset + done, result, done, n);
                done += n;
                if (Stop(isCanceled, onTransfer, done, count))
                {
                    return Error(Err.OpCancelled);
                }
            }

            data = result;
            return string.Empty;
        }

        /// <summary>
        /// Downloads an application file. Statuses in order: Stop_All_Background_Communication, NewSize (Amount = size),
        /// File_Send, then per 4 KiB step Canceled (a poll) and File_Sent_WaitingApplicationResponse (Amount = bytes
        /// sent), File_Sent, WaitPermission, then Permission or PermissionDenied, FileDownloading_Done, Loading_App_Wait
        /// (unless DoNotLoadApp), Done. A true answer bypasses at WaitPermission and PermissionDenied and stops
        /// (returning the OpCancelled text) at any other status before Done. The file is stored in the controller
        /// before FileDownloading_Done; the application runs after Loading_App_Wait. Encryption needs a password but
        /// is not otherwise simulated.
        /// </summary>
        public string FullDownloadProcedure(CommMasterTypes.FullDownloadSettings settings)
        {
            var c = this.controller;
            if (c == null)
            {
                return Error(Err.NotConnected);
            }

            byte[] file;
            try
            {
                file = File.ReadAllBytes(settings.FileName);
            }
            catch (Exception ex)
            {
                return Error(Err.FileError, ex.Message);
            }

            bool Report(CommMasterTypes.DownloadStatus status, int amount = 0, string message = null)
                => settings.DownloadProcess?.Invoke(new CommMasterTypes.DownloadProcessInfo { Status = status, Amount = amount, Message = message }) ?? false;

            if (settings.Encryption != CommMasterTypes.EncryptionType.None && string.IsNullOrEmpty(settings.Password))
            {
                var error = Error(Err.FileError, "an encrypted download needs a password");
                Report(CommMasterTypes.DownloadStatus.Fail, 0, error);
                return error;
            }

            var cancelled = Error(Err.OpCancelled);
            if (Report(CommMasterTypes.DownloadStatus.Stop_All_Background_Communication)
                || Report(CommMasterTypes.DownloadStatus.NewSize, file.Length)
                || Report(CommMasterTypes.DownloadStatus.File_Send))
            {
                return cancelled;
            }

            for (var sent = 0; sent < file.Length;)
            {
                sent += Math.Min(ChunkSize, file.Length - sent);
                if (Report(CommMasterTypes.DownloadStatus.Canceled) || Report(CommMasterTypes.DownloadStatus.File_Sent_WaitingApplicationResponse, sent))
                {
                    return cancelled;
                }
            }

            if (Report(CommMasterTypes.DownloadStatus.File_Sent, file.Length))
            {
                return cancelled;
            }

            // A true answer to WaitPermission bypasses the controller's decision.
            if (!Report(CommMasterTypes.DownloadStatus.WaitPermission))
            {
                if (c.DenyDownloadPermission)
                {
                    if (!Report(CommMasterTypes.DownloadStatus.PermissionDenied))
                    {
                        return Error(Err.PermissionDenied);
                    }
                }
                else if (Report(CommMasterTypes.DownloadStatus.Permission))
                {
                    return cancelled;
                }
            }

            c.StoreApplication(file, false);
            if (Report(CommMasterTypes.DownloadStatus.FileDownloading_Done, file.Length))
            {
                return cancelled;
            }

            if (!settings.DoNotLoadApp)
            {
                if (Report(CommMasterTypes.DownloadStatus.Loading_App_Wait))
                {
                    return cancelled;
                }

                lock (c.SyncRoot)
                {
                    c.ApplicationRunning = true;
                }
            }

            Report(CommMasterTypes.DownloadStatus.Done);
            return string.Empty;
        }

        /// <summary>
        /// Gives an error text: the code's text, then ": " and the detail if any.
        /// </summary>
        private static string Error(Err err, string detail = null)
            => string.IsNullOrEmpty(detail) ? CommErr.GetErrDescr(err) : CommErr.GetErrDescr(err) + ": " + detail;

        /// <summary>
        /// Reports progress; true when the caller cancels.
        /// </summary>
        private static bool Stop(Func<bool> isCanceled, Func<int, int, Err> progress, int done, int total)
            => (isCanceled?.Invoke() ?? false) || (progress?.Invoke(done, total) ?? Err.NoError) == Err.OpCancelled;

        private object ReadMoreInfo()
        {
            var c = this.controller;
            if (c == null)
            {
                return null;
            }

            lock (c.SyncRoot)
            {
                if (c.DeviceID.DevFamilyID == 0)
                {
                    return new CommMasterTypes.DevInfo.HWMoreInfoSim { Host = this.TcpConfiguration?.HostName, Port = c.Port };
                }

                return new CommMasterTypes.DevInfo.HWMoreInfoStd { BoardSizeID = c.DeviceID.BoardSizeID, ID = c.DeviceID.ID };
            }
        }

        #endregion
    }
}
