namespace ObvaVex.Commissioning.Mobile.ViewModels.DataModel
{
    /// <summary>
    /// How an exported file leaves the phone.
    /// </summary>
    public enum ExportType
    {
        /// <summary>
        /// Attached to a mail.
        /// </summary>
        SendEmail,
        /// <summary>
        /// Offered to the other apps through the share sheet.
        /// </summary>
        ShareWith,
    }
}
