using System;
using ObvaVex.Commissioning.BusinessModels;

namespace ObvaVex.Commissioning.Mobile.ViewModels.DataModel
{
    /// <summary>
    /// One row of an alarm list: an alarm code, its name and description, and its last status and time.
    /// </summary>
    public class AlarmInfoModel
    {
        /// <summary>
        /// Gets or sets the alarm's code.
        /// </summary>
        public string Code { get; set; }

        /// <summary>
        /// Gets or sets the alarm's name.
        /// </summary>
        public string Name { get; set; }

        /// <summary>
        /// Gets or sets the alarm's description.
        /// </summary>
        public string Description { get; set; }

        /// <summary>
        /// Gets or sets the alarm's status.
        /// </summary>
        public AlarmStatus Status { get; set; }

        /// <summary>
        /// Gets or sets when the status was reached (local time), if known.
        /// </summary>
        public DateTime? TimeStamp { get; set; }
    }
}
