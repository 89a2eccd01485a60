using System;

namespace ObvaVex.Commissioning.DataModels
{
    /// <summary>
    /// A report of changing one parameter of a device: its new and original values.
    /// </summary>
    public class ParameterReportInfo
    {
        /// <summary>
        /// Gets or sets the device's serial number.
        /// </summary>
        public string SerialNumber { get; set; }

        /// <summary>
        /// Gets or sets the name of the profile holding the parameter, or null.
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
        /// Gets or sets the new value.
        /// </summary>
        public string Value { get; set; }

        /// <summary>
        /// Gets or sets the value before the change.
        /// </summary>
        public string OriginalValue { get; set; }

        /// <summary>
        /// Gets or sets when the report was written.
        /// </summary>
        public DateTime Date { get; set; }
    }
}
