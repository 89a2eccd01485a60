// Stand-in for the controller's communication library: the controller link as the callers use it.
namespace ObvaVex.Communication
{
    using System;
    using System.Collections.Generic;

    /// <summary>
    /// A link to one controller. Every string result is an error text; null or empty means success.
    /// </summary>
    public interface ICommMaster
    {
        #region [Events]

        /// <summary>Raised when the link opens.</summary>
        event EventHandler OnConnection;

        /// <summary>Raised when the link breaks.</summary>
        event EventHandler OnConnectionLost;

        /// <summary>Raised when the link is closed by <see cref="Disconnect" />.</summary>
        event EventHandler OnConnectionClose;

        #endregion

        #region [Properties]

        /// <summary>Gets the identity read at the last connection (empty before one).</summary>
        CommMasterTypes.DeviceID DeviceID { get; }

        /// <summary>Gets the versions read at the last connection (zeros before one).</summary>
        CommMasterTypes.DevVer DeviceVer { get; }

        /// <summary>Gets the flags read at the last contact, even a refused one.</summary>
        CommMasterTypes.DevFlags DeviceFlags { get; }

        /// <summary>Gets the hardware details of the connected controller.</summary>
        CommMasterTypes.DevInfo DeviceInfo { get; }

        /// <summary>Gets the commissioning CRCs, read now (empty when not connected).</summary>
        CommMasterTypes.CommissioningCrcInfo CommissioningCrcInfo { get; }

        /// <summary>Gets the application container size and CRC, read now (zeros when not connected).</summary>
        CommMasterTypes.ContainerInfo ContainerInfo { get; }

        /// <summary>Gets the segment addresses read by the last <see cref="GetMemoryInfo" />.</summary>
        CommMasterTypes.MemoryInfo MemoryInfo { get; }

        #endregion

        #region [Methods]

        /// <summary>Opens the link.</summary>
        /// <param name="warning">Receives a warning text, or null.</param>
        /// <param name="password">The link password, when the controller needs one.</param>
        string Connect(out string warning, string password);

        /// <summary>Closes the link.</summary>
        void Disconnect();

        /// <summary>Reads a runtime option.</summary>
        /// <param name="option">The option.</param>
        /// <param name="value">Receives the value; null whenever an error is returned.</param>
        string GetRTOption(CommMasterTypes.RTOptions option, out object value);

        /// <summary>Reads the OS and bootloader versions.</summary>
        string GetFwVer(out CommMasterTypes.FwVer version);

        /// <summary>Reads the segment addresses into <see cref="MemoryInfo" />.</summary>
        string GetMemoryInfo();

        /// <summary>
        /// Reads the application, a block or a snapshot.
        /// </summary>
        /// <param name="type">What to read.</param>
        /// <param name="data">Receives the bytes, or null on error.</param>
        /// <param name="isCanceled">Polled between steps; true cancels.</param>
        /// <param name="onPrepare">Progress of the controller preparing the item (done, total); OpCancelled cancels.</param>
        /// <param name="onTransfer">Progress of the transfer in bytes (done, total); OpCancelled cancels.</param>
        /// <param name="code">The block code, or the snapshot id.</param>
        /// <param name="subcode">The block subcode.</param>
        /// <param name="offset">The first byte to read.</param>
        /// <param name="length">The number of bytes; 0 = the rest.</param>
        string FullUpload(CommMasterTypes.UploadTypes type, out byte[] data, Func<bool> isCanceled, Func<int, int, Err> onPrepare, Func<int, int, Err> onTransfer, int code, int subcode, int offset, int length);

        /// <summary>Downloads an application file, reporting each step to the settings' callback.</summary>
        string FullDownloadProcedure(CommMasterTypes.FullDownloadSettings settings);

        /// <summary>Reads the parameters the application describes.</summary>
        string GetParameterDefinitions(out CommMasterTypes.ParameterDefinition[] parameters);

        /// <summary>Reads bytes of the controller's memory.</summary>
        string ReadMemory(uint address, int length, out byte[] data);

        /// <summary>Writes bytes of the controller's memory; refused (AccessDenied) on a read-only parameter.</summary>
        string WriteMemory(uint address, byte[] data);

        /// <summary>Reads the alarms on, as the events that turned them on.</summary>
        string GetActiveAlarms(out CommMasterTypes.AlarmEvent[] alarms);

        /// <summary>Reads the alarm log, oldest first.</summary>
        string GetAlarmLog(out CommMasterTypes.AlarmEvent[] log);

        /// <summary>Reads the alarms the application defines: their names by code.</summary>
        string GetAlarmNames(out Dictionary<int, string> names);

        /// <summary>Resets an alarm, or every alarm when code is null.</summary>
        string ResetAlarm(int? code);

        /// <summary>Clears the alarm log.</summary>
        string WipeAlarmLog();

        /// <summary>Reads a file of the controller (NotFound when it has none of that name).</summary>
        string ReadFile(string name, out byte[] data);

        /// <summary>Reads the OEM info.</summary>
        string ReadOemInfo(out CommMasterTypes.OemInfo info);

        /// <summary>Writes the OEM info.</summary>
        string WriteOemInfo(CommMasterTypes.OemInfo info);

        /// <summary>Sends a Modbus request and receives the response frame (Timeout when no slave answers).</summary>
        string ModbusRequest(byte slave, byte function, byte[] data, int timeoutMs, out byte[] response);

        /// <summary>Flashes a bootloader or firmware image, which takes the version given.</summary>
        /// <param name="onTransfer">Progress of the transfer in bytes (done, total); OpCancelled cancels.</param>
        string UpdateFirmware(CommMasterTypes.FirmwareKinds kind, uint version, byte[] image, Func<int, int, Err> onTransfer);

        #endregion
    }
}
