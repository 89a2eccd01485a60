using System;

namespace ObvaVex.Commissioning.DataModels
{
    /// <summary>
    /// A report of programming one parameter into a device.
    /// </summary>
    public class ProgrammingReportInfo
    {
        /// <summary>
        /// Gets or sets the device's serial number.
        /// </summary>
        public string SerialNumber { get; set; }

        /// <summary>
        /// Gets or sets the name of the profile holding the parameter, or empty.
        /// </summary>
        public string ProfileName { get; set; }

        /// <summary>
        /// Gets or sets the parameter's description.
        /// </summary>
        public string Description { get; set; }

        /// <summary>
        /// Gets or sets the parameter's name.
        /// </summary>
        public string ParameterName { get; set; }

        /// <summary>
        /// Gets or sets the parameter's index.
        /// </summary>
        public uint ParameterIndex { get; set; }

        /// <summary>
        /// Gets or sets the result.
        /// </summary>
        public eOperationResult Result { get; set; }

        /// <summary>
        /// Gets or sets when the report was written.
        /// </summary>
        public DateTime Date { get; set; }
    }
}
