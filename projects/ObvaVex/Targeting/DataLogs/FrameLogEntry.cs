using System;

namespace ObvaVex.Targeting.DataLogs
{
    /// <summary>
    /// One frame of the device's data-log frames: the raw values of the logged variables at a time.
    /// </summary>
    public class FrameLogEntry
    {
        /// <summary>
        /// Gets or sets when the frame was taken (UTC).
        /// </summary>
        public DateTime TimeStamp { get; set; }

        /// <summary>
        /// Gets or sets the raw values, by the variables' position in a frame.
        /// </summary>
        public int[] Values { get; set; }
    }
}
