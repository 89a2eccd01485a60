/*
 * Collects event parameters in one pending Android Bundle and sends them to Firebase Analytics
 * with the next event. The first Put call creates the bundle. LogEvent passes the bundle along and
 * then drops it, so parameters must be put before their event. One instance's callers share that
 * pending state. If nothing was put, the event is logged with a null bundle.
 */
using Android.OS;
using Firebase.Analytics;
using Xamarin.Essentials;
using Application = Android.App.Application;

namespace Controlla.Droid
{
    public class FirebaseAnalyticsService : ObvaVex.Commissioning.Services.Contracts.IFirebaseAnalyticsService
    {
        private Bundle Bundle { get; set; }

        public void PutString(string key, string value)
        {
            if (Bundle == null)
            {
                Bundle = new Bundle();
            }

            // Null or empty strings are stored as a single space, so the key is still sent.
            if (string.IsNullOrEmpty(value))
            {
                value = " ";
            }

            Bundle.PutString(key, value);
        }

        public void PutLong(string key, long? value)
        {
            // A null number skips the parameter entirely and does not create the bundle.
            if (value == null)
            {
                return;
            }

            if (Bundle == null)
            {
                Bundle = new Bundle();
            }

            Bundle.PutLong(key, value.Value);
        }

        public void PutDouble(string key, double? value)
        {
            if (value == null)
            {
                return;
            }

            if (Bundle == null)
            {
                Bundle = new Bundle();
            }

            Bundle.PutDouble(key, value.Value);
        }

        public void LogEvent(string eventId)
        {
            FirebaseAnalytics.GetInstance(Application.Context).LogEvent(eventId, Bundle);

            // Clearing the bundle stops parameters from one event leaking into the next.
            Bundle = null;
        }

        public void SetUserId(string userId)
        {
            FirebaseAnalytics.GetInstance(Application.Context).SetUserId(userId);
        }
    }
}
