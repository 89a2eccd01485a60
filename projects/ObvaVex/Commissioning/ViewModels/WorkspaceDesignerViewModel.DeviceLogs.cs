using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using ObvaVex.Commissioning.BusinessModels;
using ObvaVex.Commissioning.DataModels;
using ObvaVex.Commissioning.Mobile;
using ObvaVex.Commissioning.Mobile.Services;
using ObvaVex.Commissioning.Resources;
using ObvaVex.Components.Services;
using ObvaVex.Targeting;
using ObvaVex.Targeting.DataLogs;
using ObvaVex.Utils;

namespace ObvaVex.Commissioning.ViewModels
{
    /// <summary>
    /// The device's log files, kept on the phone per serial number, and the cache of its log-variables table.
    /// </summary>
    public abstract partial class WorkspaceDesignerViewModel
    {
        #region Reports

        /// <summary>
        /// Writes the report of programming a parameter into <see cref="ReportLog"/>.
        /// </summary>
        protected abstract ProgrammingReportInfo CreateProgrammingReport(Parameter parameter, ParameterInfo commissioningParameter, eOperationResult result);

        #endregion
        #region Device logs

        /// <summary>
        /// Reads the device's alarm log, data log, event log and data-log frame files 0 to 23, keeps them on
        /// the phone for the device's serial number and makes them the current <see cref="datalogs"/>, all before
        /// it returns, since callers may not await it.
        /// </summary>
        protected async Task RetrieveLogsFromDevice(LoadingOperation operation)
        {
            IEnumerable<string> names = new[] { MobilePaths.AlarmLogFile, MobilePaths.DataLogBase, MobilePaths.EventLogFile }
                .Concat(Enumerable.Range(0, 24).Select(i => $"{MobilePaths.DataLogFramesBase}_{i}.txt"));
            ReadFileResult[] files = AvalonDevice.ReadFilesAsync(names, Token).GetAwaiter().GetResult();
            XmlUtils.ToXml(files, GetDeviceFilePath("Logs", DeviceInfo?.SerialNumber), true, false, true);
            datalogs = ToDeviceLogs(files);
        }

        /// <summary>
        /// Gets the logs kept on the phone for a device, or null when there are none.
        /// </summary>
        protected Task<DeviceLogs> RetrieveStoredLogsForDeviceAsync(string serialNumber)
        {
            ReadFileResult[] files = XmlUtils.FromXml<ReadFileResult[]>(GetDeviceFilePath("Logs", serialNumber));
            return Task.FromResult(files != null ? ToDeviceLogs(files) : null);
        }

        /// <summary>
        /// Writes a device's logs to a file, one row an entry in time order (TimeStamp in local time, LogType
        /// as <see cref="LogItem"/> gives it, LogName, raw Value): an xlsx workbook when the path ends with
        /// ".xlsx", else CSV. Variables are named from the cache of the log-variables table, or by their index.
        /// </summary>
        protected void GenerateLogsFile(string path, DeviceLogs logs)
        {
            WriteTable(path, CommissioningStrings.Logs, new[] { "TimeStamp", nameof(LogItem.LogType), nameof(LogItem.LogName), nameof(LogItem.Value) },
                GroupLogs(logs).SelectMany(g => g.AssociatedLogs.Select(l => new[] { g.Timestamp.ToLocalTime().ToString(LogTimeFormat, CultureInfo.InvariantCulture), l.LogType.ToString(CultureInfo.InvariantCulture), l.LogName, l.Value })));
        }

        /// <summary>
        /// Gets a device's log entries grouped by time, in time order; variables are named from the cache of
        /// the log-variables table, or by their index.
        /// </summary>
        public IEnumerable<LogsForTimestamp> GroupLogs(DeviceLogs logs)
        {
            List<LogVarTEntry> vars = LoadListVarLog()?.ToList() ?? new List<LogVarTEntry>();
            string DataName(int id) => id < vars.Count ? vars[id].Name : id.ToString(CultureInfo.InvariantCulture);
            string FrameName(int position) => vars.FirstOrDefault(v => v.DisplacementImplicit == position)?.Name ?? position.ToString(CultureInfo.InvariantCulture);
            LogItem Item(int type, string name, object value) => new LogItem { LogType = type, LogName = name, Value = Convert.ToString(value, CultureInfo.InvariantCulture) };

            var items = logs.AlarmLog.Select(a => (a.TimeStamp.ValueUnion.Value.DATE.ToUniversalTime(), Item(LogItem.AlarmLog, a.Code.Value, a.Status.Value)))
                .Concat(logs.Alarms.Select(e => (e.TimeStamp, Item(LogItem.EventLog, e.ID.ToString(CultureInfo.InvariantCulture), e.EventType))))
                .Concat(logs.DataLog.Select(d => (d.TimeStamp, Item(LogItem.DataLog, DataName(d.Id), d.Value))))
                .Concat(logs.Frames.SelectMany(f => f.Values.Select((v, i) => (f.TimeStamp, Item(LogItem.FrameLog, FrameName(i), v)))));
            return items.GroupBy(i => i.Item1).OrderBy(g => g.Key)
                .Select(g => new LogsForTimestamp { Timestamp = g.Key, AssociatedLogs = g.Select(i => i.Item2).ToList() }).ToList();
        }

        /// <summary>
        /// Gets the connected device's logs, read from it now, or else those kept for it; null when there are none.
        /// </summary>
        public async Task<DeviceLogs> ReadDeviceLogsAsync(LoadingOperation operation)
        {
            if (CurrentTarget?.OnLine == true)
                await RetrieveLogsFromDevice(operation);
            return CurrentTarget?.OnLine == true ? datalogs : await RetrieveStoredLogsForDeviceAsync(DeviceInfo?.SerialNumber);
        }

        /// <summary>
        /// Parses the log files read from a device.
        /// </summary>
        private static DeviceLogs ToDeviceLogs(ReadFileResult[] files)
        {
            string Data(string name) => files.FirstOrDefault(f => f.FileName == name)?.Data ?? string.Empty;
            return new DeviceLogs
            {
                IsValid = true,
                AlarmLog = ParseAlarmLogHexData(Data(MobilePaths.AlarmLogFile)),
                DataLog = ParseDataLogHexData(Data(MobilePaths.DataLogBase)),
                Alarms = ParseEventLogHexData(Data(MobilePaths.EventLogFile)),
                Frames = ParseFrameLogHexData(files.Where(f => f.FileName.StartsWith(MobilePaths.DataLogFramesBase) && f.FileName.EndsWith(".txt")).Select(f => f.Data).ToArray()),
            };
        }

        /// <summary>
        /// Gets the path of a device's file in a folder of the app data.
        /// </summary>
        private static string GetDeviceFilePath(string folder, string serialNumber)
            => PathUtils.Combine(IoC.Instance.Resolve<IPlatformService>().ApplicationDataDirectory, folder, $"{serialNumber}.xml");

        #endregion
        #region Log-variables table

        /// <summary>
        /// Gets the cache of the connected device's log-variables table, or null when there is none.
        /// </summary>
        protected IEnumerable<LogVarTEntry> LoadListVarLog() => XmlUtils.FromXml<LogVarTEntry[]>(GetDeviceFilePath("LogVar", DeviceInfo?.SerialNumber));

        /// <summary>
        /// Keeps the connected device's log-variables table as its cache.
        /// </summary>
        public void SaveListVarLog(IEnumerable<LogVarTEntry> entries)
        {
            LogVarTEntry[] table = entries.Select(e => new LogVarTEntry
            {
                Name = e.Name, Description = e.Description, DisplacementImplicit = e.DisplacementImplicit, Units = e.Units, Decimals = e.Decimals,
                CommentLocKey = e.CommentLocKey, AlarmCode = e.AlarmCode, Address = e.Address, Type = e.Type,
            }).ToArray();
            XmlUtils.ToXml(table, GetDeviceFilePath("LogVar", DeviceInfo?.SerialNumber), true, false, true);
        }

        /// <summary>
        /// Compares the cached log-variables table with the device: the cached variables whose values the
        /// device gives, with those values; the others are left out.
        /// </summary>
        protected IEnumerable<ParameterInfo> CacheComparison(LogVarTEntry[] cache)
        {
            var result = new List<ParameterInfo>();
            foreach (LogVarTEntry log in cache)
            {
                if (AvalonDevice.TryGetParameterValue(CurrentCommissioningInfo.Communication, log.Address, 0, out object value))
                    result.Add(new ParameterInfo(log.Name, log.Description, value, log.DisplacementImplicit, 0, 0, log.Units, log.Decimals, log.CommentLocKey,
                        null, log.AlarmCode, 0, log.Address, Convert.ToInt64(log.Type), 0, Convert.ToInt64(AccessType.ReadWrite), 0));
            }
            return result;
        }

        #endregion
    }
}
