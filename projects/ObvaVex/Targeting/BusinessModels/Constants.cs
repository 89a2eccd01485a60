using System;
using System.IO;

namespace ObvaVex.Targeting.BusinessModels
{
    /// <summary>
    /// Constants of the targets.
    /// </summary>
    public static class Constants
    {
        /// <summary>
        /// A file whose presence lets the program connect to devices it does not know, for development.
        /// </summary>
        public static string AllowUnknownDevices => Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "allow-unknown-devices");

        /// <summary>
        /// Gets the name shown for an application signature: the signing project's id.
        /// </summary>
        public static string GetSignatureName(string signature)
        {
            return Guid.TryParse(signature, out var projectId) ? projectId.ToString().ToUpperInvariant() : signature;
        }
    }
}
