// Stand-in for the phone's mail composer: the draft is written into a new folder of the app data's outbox,
// its attachments copied beside it.
using System.IO;
using ObvaVex.Commissioning.Mobile.Services.Contracts;

namespace ObvaVex.Commissioning.Mobile.Droid.Services
{
    /// <summary>
    /// Writes mail drafts into the outbox.
    /// </summary>
    public class MailSender : IMailSender
    {
        /// <inheritdoc />
        public void ShowDraft(string subject, string body, bool isHtml, string[] to, string[] cc, string[] bcc, string[] attachments)
        {
            string folder = ShareService.CopyToOutbox(attachments);
            File.WriteAllText(Path.Combine(folder, "draft.txt"),
                $"Subject: {subject}\nTo: {string.Join(", ", to)}\nCc: {string.Join(", ", cc)}\nBcc: {string.Join(", ", bcc)}\nHTML: {isHtml}\n\n{body}");
        }
    }
}
