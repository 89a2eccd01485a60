namespace ObvaVex.Commissioning.Mobile.Services.Contracts
{
    /// <summary>
    /// The phone's mail composer.
    /// </summary>
    public interface IMailSender
    {
        /// <summary>
        /// Opens a draft mail for the user to complete and send.
        /// </summary>
        /// <param name="isHtml">True when the body is HTML.</param>
        /// <param name="attachments">The paths of the files attached.</param>
        void ShowDraft(string subject, string body, bool isHtml, string[] to, string[] cc, string[] bcc, string[] attachments);
    }
}
