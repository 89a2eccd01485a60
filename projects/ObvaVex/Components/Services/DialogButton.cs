namespace ObvaVex.Components.Services
{
    /// <summary>
    /// The buttons of a message dialog.
    /// </summary>
    public enum DialogButton
    {
        Ok,
        OkCancel,
        YesNo,
        /// <summary>
        /// An Ok button and the caller's further buttons.
        /// </summary>
        OKAndMore,
        /// <summary>
        /// Another spelling of <see cref="Ok"/>.
        /// </summary>
        OK = Ok,
    }
}
