// Stand-in for the controller's communication library: the texts of the link's error codes.
namespace ObvaVex.Communication
{
    /// <summary>
    /// Error texts of the controller link. The master returns exactly these texts (or these texts followed by
    /// ": " and a detail), so callers may compare results with them.
    /// </summary>
    public static class CommErr
    {
        #region [Methods]

        /// <summary>
        /// Gets the text of an error code.
        /// </summary>
        /// <param name="err">The error code.</param>
        /// <returns>The text; empty for <see cref="Err.NoError" />.</returns>
        public static string GetErrDescr(Err err)
        {
            switch (err)
            {
                case Err.NoError: return string.Empty;
                case Err.OpCancelled: return "Operation cancelled";
                case Err.VersionNotSupported: return "Controller version not supported";
                case Err.NotConnected: return "Not connected";
                case Err.ConnectionFailed: return "Connection failed";
                case Err.WrongPassword: return "Wrong password";
                case Err.NotFound: return "Not found in the controller";
                case Err.PermissionDenied: return "Download permission denied";
                case Err.FileError: return "File error";
                case Err.AccessDenied: return "Access denied";
                case Err.Timeout: return "No answer (timeout)";
                default: return "Error " + (int)err;
            }
        }

        #endregion
    }
}
