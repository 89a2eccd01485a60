using System.Collections.Generic;

namespace ObvaVex.Commissioning.Services.Contracts
{
    /// <summary>
    /// The phone's notifications.
    /// </summary>
    public interface INotificationService
    {
        /// <summary>
        /// Shows a notification; tapping it opens the app at the page the parameters name.
        /// </summary>
        /// <param name="notificationId">The notification's id: a second one with the same id replaces it.</param>
        /// <param name="pageKey">The key of the page the notification opens.</param>
        /// <param name="group">The group the notification is shown in.</param>
        /// <param name="parameters">The values handed to the app when the notification is tapped.</param>
        void Notify(string title, string body, int notificationId, int pageKey, string group, Dictionary<string, string> parameters);
    }
}
