using System.Diagnostics;

namespace ObvaVex.Services
{
    /// <summary>
    /// Writes the program's log to the trace listeners.
    /// </summary>
    public class LoggerService : ILoggerService
    {
        /// <inheritdoc />
        public void Info(string message) => Trace.TraceInformation(message);
    }
}
