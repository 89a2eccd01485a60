namespace ObvaVex.Commissioning
{
    /// <summary>
    /// How dates are shown and written in file names and reports.
    /// </summary>
    public static class DateUtils
    {
        /// <summary>
        /// The format of a date and time, such as "2024-05-31 13:45:00".
        /// </summary>
        public const string DateTimeFormat = "yyyy-MM-dd HH:mm:ss";
    }
}
