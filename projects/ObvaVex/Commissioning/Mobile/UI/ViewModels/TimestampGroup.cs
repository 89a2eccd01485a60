/*
 * A log group for one timestamp whose type and name come from its first associated log, falling
 * back to 0 and empty when it has none.
 */
using ObvaVex.Commissioning.Mobile.Services;
using System.Linq;

namespace ObvaVex.Commissioning.Mobile.UI.ViewModels
{
    public class TimestampGroup : LogsForTimestamp
    {
        public int LogType => AssociatedLogs.FirstOrDefault()?.LogType ?? 0;
        public string LogName => AssociatedLogs.FirstOrDefault()?.LogName ?? string.Empty;
        public string LogDescription { get; set; }
    }
}
