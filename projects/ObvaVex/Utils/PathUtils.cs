using System.IO;

namespace ObvaVex.Utils
{
    /// <summary>
    /// Builds file paths.
    /// </summary>
    public static class PathUtils
    {
        /// <summary>
        /// Joins path parts.
        /// </summary>
        public static string Combine(params string[] parts) => Path.Combine(parts);
    }
}
