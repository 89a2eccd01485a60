namespace ObvaVex.Commissioning.Services.Contracts
{
    /// <summary>
    /// The usage analytics: events, with the parameters put before each.
    /// </summary>
    public interface IFirebaseAnalyticsService
    {
        /// <summary>
        /// Puts a text parameter for the next event.
        /// </summary>
        void PutString(string key, string value);

        /// <summary>
        /// Puts a whole number parameter for the next event; null puts nothing.
        /// </summary>
        void PutLong(string key, long? value);

        /// <summary>
        /// Puts a number parameter for the next event; null puts nothing.
        /// </summary>
        void PutDouble(string key, double? value);

        /// <summary>
        /// Logs an event with the parameters put since the last one.
        /// </summary>
        void LogEvent(string eventId);

        /// <summary>
        /// Sets the user the events are logged for.
        /// </summary>
        void SetUserId(string userId);
    }
}
