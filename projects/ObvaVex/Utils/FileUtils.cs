using System;
using System.Diagnostics;
using System.IO;

namespace ObvaVex.Utils
{
    /// <summary>
    /// File helpers.
    /// </summary>
    public static class FileUtils
    {
        /// <summary>
        /// Deletes a file; a failure is logged and does not reach the caller.
        /// </summary>
        public static void DeleteSafe(string path)
        {
            try
            {
                File.Delete(path);
            }
            catch (Exception ex) when (ex is IOException || ex is UnauthorizedAccessException || ex is ArgumentException)
            {
                Trace.TraceWarning($"{path}: {ex.Message}");
            }
        }
    }
}
