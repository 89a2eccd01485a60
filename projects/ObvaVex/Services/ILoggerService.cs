namespace ObvaVex.Services
{
    /// <summary>
    /// Writes the program's log.
    /// </summary>
    public interface ILoggerService
    {
        /// <summary>
        /// Logs an information line.
        /// </summary>
        void Info(string message);
    }
}
