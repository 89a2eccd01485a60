using System;
using System.Threading;
using System.Threading.Tasks;

namespace ObvaVex.Components.Support.ParallelReading
{
    /// <summary>
    /// A table of records read from a device.
    /// </summary>
    public interface IStream
    {
        /// <summary>
        /// Reads the records that pass a filter, in the table's order.
        /// </summary>
        Task<T[]> Stream<T>(Func<T, bool> filter, CancellationToken token);
    }
}
