using System;
using System.Buffers.Binary;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;
using System.Threading.Tasks;
using CsvHelper;
using NPOI.SS.UserModel;
using NPOI.XSSF.UserModel;
using ObvaVex.Commissioning.BusinessModels;
using ObvaVex.Commissioning.DataModels;
using ObvaVex.Commissioning.Mobile.Resources;
using ObvaVex.Commissioning.Mobile.ViewModels.DataModel;
using ObvaVex.Targeting;
using ObvaVex.Targeting.DataLogs;
using ObvaVex.Utils;
using Pribero.File2Cfg;

namespace ObvaVex.Commissioning.ViewModels
{
    /// <summary>
    /// The device's logs and alarm lists, the programming reports and the compiled application's sections.
    /// </summary>
    public abstract partial class WorkspaceDesignerViewModel
    {
        #region Attributes

        /// <summary>
        /// The format of the times written to the alarm and log files.
        /// </summary>
        protected const string LogTimeFormat = "yyyy-MM-dd HH:mm:ss";

        /// <summary>
        /// The logs last read from the device, or null.
        /// </summary>
        protected DeviceLogs datalogs;

        /// <summary>
        /// The warnings found while reading the log-variables table's values.
        /// </summary>
        protected IList<string> warnings = new List<string>();

        #endregion
        #region Properties

        /// <summary>
        /// Gets or sets the time (UTC) up to which the logged alarm events are left out of the alarm lists.
        /// </summary>
        public DateTime AlarmHours { get; set; } = DateTime.MinValue;

        /// <summary>
        /// Gets the end (UTC) of the current year: logged events after it have a wrong time and are left out.
        /// </summary>
        public DateTime EndOfYear => new DateTime(DateTime.UtcNow.Year, 12, 31, 23, 59, 59, DateTimeKind.Utc);

        /// <summary>
        /// Gets the reports of the session's parameter programming and changes.
        /// </summary>
        public ReportLog ReportLog { get; } = new ReportLog();

        /// <summary>
        /// Gets or sets the optional parts of the compiled application of the device.
        /// </summary>
        public IEnumerable<IsaSection> SpecificIsaSections { get; set; } = new List<IsaSection>();

        #endregion
        #region Reports

        /// <summary>
        /// Writes the report of a change to a parameter into <see cref="ReportLog"/>.
        /// </summary>
        /// <returns>The report, or null when the parameter is not the application's.</returns>
        protected abstract Task<ParameterReportInfo> CreateParameterReport(Parameter parameter);

        #endregion
        #region Alarms

        /// <summary>
        /// Determines whether an event type of the event log turns an alarm on (1 alarm on, 2 alarm on again).
        /// </summary>
        protected bool IsActiveAlarm(uint eventType) => eventType == 1 || eventType == 2;

        /// <summary>
        /// Sets the status, time, name and description of the row of an alarm code, adding the row when the list
        /// has none for the code.
        /// </summary>
        protected void FindIfExistingOnListAndUpdateIt(List<AlarmInfoModel> list, AlarmStatus status, DateTime? timeStamp, string code, string name, string description)
        {
            AlarmInfoModel row = list.FirstOrDefault(a => a.Code == code);
            if (row == null)
                list.Add(row = new AlarmInfoModel { Code = code });
            row.Status = status;
            row.TimeStamp = timeStamp;
            row.Name = name;
            row.Description = description;
        }

        /// <summary>
        /// Writes an alarm list to a file: an xlsx workbook when the path ends with ".xlsx", else CSV. The
        /// columns are Code, Name, Description, Status (history only) and TimeStamp.
        /// </summary>
        public void CreateAlarmsCSV(List<AlarmInfoModel> alarms, string path, bool isHistory = false)
        {
            var header = new List<string> { nameof(AlarmInfoModel.Code), nameof(AlarmInfoModel.Name), nameof(AlarmInfoModel.Description) };
            if (isHistory)
                header.Add(nameof(AlarmInfoModel.Status));
            header.Add(nameof(AlarmInfoModel.TimeStamp));

            IEnumerable<string[]> rows = alarms.Select(a =>
            {
                var row = new List<string> { a.Code, a.Name, a.Description };
                if (isHistory)
                    row.Add(a.Status.ToString());
                row.Add(a.TimeStamp?.ToString(LogTimeFormat, CultureInfo.InvariantCulture) ?? string.Empty);
                return row.ToArray();
            });
            WriteTable(path, isHistory ? ApplicaStrings.AlarmHistory : ApplicaStrings.ActiveAlarms, header.ToArray(), rows);
        }

        /// <summary>
        /// Writes a table to a file: an xlsx workbook of one sheet when the path ends with ".xlsx", else CSV;
        /// the header is the first row.
        /// </summary>
        protected static void WriteTable(string path, string sheetName, string[] header, IEnumerable<string[]> rows)
        {
            List<string[]> table = new[] { header }.Concat(rows).ToList();
            if (string.Equals(Path.GetExtension(path), ".xlsx", StringComparison.OrdinalIgnoreCase))
            {
                var workbook = new XSSFWorkbook();
                ISheet sheet = workbook.CreateSheet(sheetName);
                for (int r = 0; r < table.Count; r++)
                {
                    IRow row = sheet.CreateRow(r);
                    for (int c = 0; c < table[r].Length; c++)
                        row.CreateCell(c).SetCellValue(table[r][c]);
                }
                using (var stream = File.Create(path))
                    workbook.Write(stream);
                return;
            }

            using (var writer = new StreamWriter(path, false, new UTF8Encoding(false)))
            using (var csv = new CsvWriter(writer, CsvUtils.GetDefaultConfiguration()))
            {
                foreach (string[] line in table)
                {
                    foreach (string field in line)
                        csv.WriteField(field);
                    csv.NextRecord();
                }
            }
        }

        #endregion
        #region Log parsers

        /// <summary>
        /// Parses the alarm log file. Layout: records of 8 bytes, integers little-endian: uint32 time (seconds
        /// since 1970-01-01 UTC), uint16 alarm code, uint8 status (0 off, 1 on), uint8 unused. The alarms' times
        /// are local; Value texts are "yyyy-MM-dd HH:mm:ss".
        /// </summary>
        /// <param name="hexData">The file as hex text (<see cref="ReadFileResult.Data"/>).</param>
        protected static Alarm[] ParseAlarmLogHexData(string hexData)
        {
            return ReadRecords(hexData, 8).Select(r =>
            {
                DateTime time = ReadTime(r, 0).ToLocalTime();
                int code = BinaryPrimitives.ReadUInt16LittleEndian(r.AsSpan(4));
                var status = (AlarmStatus)r[6];
                return new Alarm
                {
                    Code = new Variable { Value = code.ToString(CultureInfo.InvariantCulture), ValueUnion = new ValueUnion { INT = code } },
                    TimeStamp = new Variable { Value = time.ToString(LogTimeFormat, CultureInfo.InvariantCulture), ValueUnion = new ValueUnion { DATE = time } },
                    Status = new Variable { Value = status.ToString(), ValueUnion = new ValueUnion { INT = (int)status } },
                };
            }).ToArray();
        }

        /// <summary>
        /// Parses the data log file. Layout: records of 10 bytes, integers little-endian: uint32 time (seconds
        /// since 1970-01-01 UTC), uint16 index of the variable in the log-variables table, int32 raw value.
        /// </summary>
        /// <param name="hexData">The file as hex text (<see cref="ReadFileResult.Data"/>).</param>
        protected static DataLogEntry[] ParseDataLogHexData(string hexData)
        {
            return ReadRecords(hexData, 10).Select(r => new DataLogEntry
            {
                TimeStamp = ReadTime(r, 0),
                Id = BinaryPrimitives.ReadUInt16LittleEndian(r.AsSpan(4)),
                Value = BinaryPrimitives.ReadInt32LittleEndian(r.AsSpan(6)),
            }).ToArray();
        }

        /// <summary>
        /// Parses the event log file. Layout: records of 8 bytes, integers little-endian: uint32 time (seconds
        /// since 1970-01-01 UTC), uint16 id (the alarm's id for alarm events), uint8 event type (see
        /// <see cref="EventLogEntry"/>), uint8 unused.
        /// </summary>
        /// <param name="hexData">The file as hex text (<see cref="ReadFileResult.Data"/>).</param>
        protected static EventLogEntry[] ParseEventLogHexData(string hexData)
        {
            return ReadRecords(hexData, 8).Select(r => new EventLogEntry
            {
                TimeStamp = ReadTime(r, 0),
                ID = BinaryPrimitives.ReadUInt16LittleEndian(r.AsSpan(4)),
                EventType = r[6],
            }).ToArray();
        }

        /// <summary>
        /// Parses the data-log frame files, in the order given. Layout of each: frames one after the other,
        /// integers little-endian: uint32 time (seconds since 1970-01-01 UTC), uint8 count n, then n int32 raw
        /// values by the variables' position in a frame. An incomplete last frame is left out.
        /// </summary>
        /// <param name="hexData">Each file as hex text (<see cref="ReadFileResult.Data"/>).</param>
        protected static FrameLogEntry[] ParseFrameLogHexData(string[] hexData)
        {
            var frames = new List<FrameLogEntry>();
            foreach (byte[] bytes in hexData.Select(FromHex))
            {
                for (int offset = 0; offset + 5 <= bytes.Length && offset + 5 + 4 * bytes[offset + 4] <= bytes.Length; offset += 5 + 4 * bytes[offset + 4])
                {
                    frames.Add(new FrameLogEntry
                    {
                        TimeStamp = ReadTime(bytes, offset),
                        Values = Enumerable.Range(0, bytes[offset + 4]).Select(i => BinaryPrimitives.ReadInt32LittleEndian(bytes.AsSpan(offset + 5 + 4 * i))).ToArray(),
                    });
                }
            }
            return frames.ToArray();
        }

        /// <summary>
        /// Splits hex text into records of a size; an incomplete last record is left out.
        /// </summary>
        private static IEnumerable<byte[]> ReadRecords(string hexData, int size)
        {
            byte[] bytes = FromHex(hexData);
            for (int offset = 0; offset + size <= bytes.Length; offset += size)
                yield return bytes.Skip(offset).Take(size).ToArray();
        }

        /// <summary>
        /// Converts hex text, white space ignored, to bytes.
        /// </summary>
        private static byte[] FromHex(string hexData)
            => Convert.FromHexString(new string((hexData ?? string.Empty).Where(c => !char.IsWhiteSpace(c)).ToArray()));

        /// <summary>
        /// Reads a time stored as uint32 seconds since 1970-01-01 UTC.
        /// </summary>
        private static DateTime ReadTime(byte[] bytes, int offset)
            => DateTimeOffset.FromUnixTimeSeconds(BinaryPrimitives.ReadUInt32LittleEndian(bytes.AsSpan(offset))).UtcDateTime;

        #endregion
    }
}
