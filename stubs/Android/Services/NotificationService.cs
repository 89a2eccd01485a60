// Stand-in for the phone's notifications: each one is kept and written to standard output.
using System;
using System.Collections.Generic;
using System.Linq;
using ObvaVex.Commissioning.Services.Contracts;

namespace ObvaVex.Commissioning.Mobile.Droid.Services
{
    /// <summary>
    /// Shows notifications as lines of standard output.
    /// </summary>
    public class NotificationService : INotificationService
    {
        /// <summary>
        /// Gets the notifications shown, one line each.
        /// </summary>
        public static List<string> Notified { get; } = new List<string>();

        /// <inheritdoc />
        public void Notify(string title, string body, int notificationId, int pageKey, string group, Dictionary<string, string> parameters)
        {
            string line = $"Notification {notificationId} (page {pageKey}, group {group}): {title} {body} [{string.Join(", ", parameters?.Select(p => p.Key + "=" + p.Value) ?? new string[0])}]";
            lock (Notified)
                Notified.Add(line);
            Console.WriteLine(line);
        }
    }
}
