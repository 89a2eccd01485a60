using System;
using System.Collections.Generic;
using System.Linq;

namespace ObvaVex.Commissioning.DataModels
{
    /// <summary>
    /// The reports of the session's parameter programming and changes, per device serial number.
    /// </summary>
    public class ReportLog
    {
        #region Attributes

        private readonly List<ProgrammingReportInfo> programmingReports = new List<ProgrammingReportInfo>();
        private readonly List<ParameterReportInfo> parameterReports = new List<ParameterReportInfo>();

        #endregion
        #region Methods

        /// <summary>
        /// Gets the programming reports of a device.
        /// </summary>
        public IEnumerable<ProgrammingReportInfo> GetProgrammingReports(string serialNumber)
            => programmingReports.Where(r => r.SerialNumber == serialNumber).ToList();

        /// <summary>
        /// Adds a programming report.
        /// </summary>
        public ProgrammingReportInfo AddProgrammingReportLog(string serialNumber, string profileName, string description, string parameterName, uint parameterIndex, eOperationResult result)
        {
            var report = new ProgrammingReportInfo { SerialNumber = serialNumber };
            EditProgrammingReportLog(ref report, profileName, description, parameterName, parameterIndex, result);
            programmingReports.Add(report);
            return report;
        }

        /// <summary>
        /// Rewrites a programming report.
        /// </summary>
        public void EditProgrammingReportLog(ref ProgrammingReportInfo report, string profileName, string description, string parameterName, uint parameterIndex, eOperationResult result)
        {
            report.ProfileName = profileName;
            report.Description = description;
            report.ParameterName = parameterName;
            report.ParameterIndex = parameterIndex;
            report.Result = result;
            report.Date = DateTime.Now;
        }

        /// <summary>
        /// Adds the report of a change to a profile's parameter.
        /// </summary>
        public ParameterReportInfo AddProfileReportLog(string serialNumber, string profileName, string description, string parameterName, uint parameterIndex, string value, string oldValue)
        {
            var report = AddParameterReportLog(serialNumber, description, parameterName, parameterIndex, value, oldValue);
            report.ProfileName = profileName;
            return report;
        }

        /// <summary>
        /// Adds the report of a change to a parameter.
        /// </summary>
        public ParameterReportInfo AddParameterReportLog(string serialNumber, string description, string parameterName, uint parameterIndex, string value, string originalValue)
        {
            var report = new ParameterReportInfo
            {
                SerialNumber = serialNumber,
                Description = description,
                ParameterName = parameterName,
                ParameterIndex = parameterIndex,
                Value = value,
                OriginalValue = originalValue,
                Date = DateTime.Now,
            };
            parameterReports.Add(report);
            return report;
        }

        #endregion
    }
}
