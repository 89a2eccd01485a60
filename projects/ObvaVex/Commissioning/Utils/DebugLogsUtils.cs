using System;
using System.Collections.Generic;
using System.Diagnostics;

namespace ObvaVex.Commissioning.Utils
{
    /// <summary>
    /// The diagnostic log: the last lines the app wrote about what went wrong, sent with a diagnostic upload.
    /// </summary>
    public static class DebugLogsUtils
    {
        #region Attributes

        private const int MaxLines = 500;
        private static readonly List<string> lines = new List<string>();

        #endregion
        #region Properties

        /// <summary>
        /// Gets a copy of the log's lines, oldest first.
        /// </summary>
        public static List<string> DiagnosticList
        {
            get
            {
                lock (lines)
                    return new List<string>(lines);
            }
        }

        #endregion
        #region Methods

        /// <summary>
        /// Adds a line to the log, with the time it was written; the oldest lines go past 500.
        /// </summary>
        public static void WriteLine(string message)
        {
            string line = DateTime.Now.ToString(DateUtils.DateTimeFormat) + " " + message;
            Debug.WriteLine(line);
            lock (lines)
            {
                lines.Add(line);
                if (lines.Count > MaxLines)
                    lines.RemoveAt(0);
            }
        }

        #endregion
    }
}
