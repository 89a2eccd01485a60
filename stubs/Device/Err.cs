// Stand-in for the controller's communication library: the error codes of the controller link.
namespace ObvaVex.Communication
{
    /// <summary>
    /// Error codes of the controller link; <see cref="CommErr.GetErrDescr(Err)" /> gives their texts.
    /// </summary>
    public enum Err
    {
        /// <summary>No error.</summary>
        NoError,

        /// <summary>The operation was cancelled by the caller.</summary>
        OpCancelled,

        /// <summary>The controller's protocol version is not supported.</summary>
        VersionNotSupported,

        /// <summary>The link is not open.</summary>
        NotConnected,

        /// <summary>The controller could not be reached.</summary>
        ConnectionFailed,

        /// <summary>The controller refused the password.</summary>
        WrongPassword,

        /// <summary>The requested item is not in the controller.</summary>
        NotFound,

        /// <summary>The controller refused the download.</summary>
        PermissionDenied,

        /// <summary>A local file could not be read.</summary>
        FileError,

        /// <summary>The controller refused to change a read-only value.</summary>
        AccessDenied,

        /// <summary>No answer came in time.</summary>
        Timeout
    }
}
