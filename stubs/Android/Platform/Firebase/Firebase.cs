// Stand-in for Firebase (Xamarin.Firebase.Analytics, not served): the events the app sends are kept, and appended to
// firebase-analytics.log in the app data folder, so a run or a test reads what was sent; nothing leaves the machine.
using System;
using System.Collections.Generic;
using System.IO;
using Android.Content;
using Android.OS;

namespace Firebase
{
    /// <summary>
    /// The app's Firebase setup.
    /// </summary>
    public class FirebaseApp
    {
        /// <summary>
        /// Sets Firebase up for the app.
        /// </summary>
        public static FirebaseApp InitializeApp(Context context) => new FirebaseApp();
    }
}

namespace Firebase.Analytics
{
    /// <summary>
    /// The analytics of the app.
    /// </summary>
    public sealed class FirebaseAnalytics
    {
        private static readonly FirebaseAnalytics instance = new FirebaseAnalytics();
        private static readonly object syncRoot = new object();

        /// <summary>
        /// Gets the events sent, in order: each name with its parameters (none when it had no bundle).
        /// </summary>
        public static List<(string name, IReadOnlyDictionary<string, object> parameters)> Events { get; } = new List<(string, IReadOnlyDictionary<string, object>)>();

        /// <summary>
        /// Gets the user id set last.
        /// </summary>
        public static string UserId { get; private set; }

        /// <summary>
        /// Gets the analytics of the app.
        /// </summary>
        public static FirebaseAnalytics GetInstance(Context context) => instance;

        /// <summary>
        /// Sends an event.
        /// </summary>
        public void LogEvent(string name, Bundle parameters)
        {
            lock (syncRoot)
            {
                Events.Add((name, parameters?.Values ?? new Dictionary<string, object>()));
                Append($"{name} {parameters}");
            }
        }

        /// <summary>
        /// Sets the user the next events belong to.
        /// </summary>
        public void SetUserId(string id)
        {
            UserId = id;
            Append($"user {id}");
        }

        private static void Append(string line)
        {
            var folder = Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData, Environment.SpecialFolderOption.Create);
            File.AppendAllText(Path.Combine(folder, "firebase-analytics.log"), $"{DateTime.Now:s} {line}{Environment.NewLine}");
        }
    }
}
