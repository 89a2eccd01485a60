using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;

namespace ObvaVex
{
    /// <summary>
    /// Extension methods of sequences and wait handles.
    /// </summary>
    public static class EnumerableExtensions
    {
        /// <summary>
        /// Runs an action on each item.
        /// </summary>
        public static void ForEach<T>(this IEnumerable<T> items, Action<T> action)
        {
            foreach (var item in items)
                action(item);
        }

        /// <summary>
        /// Waits for a handle to be signalled without blocking the caller.
        /// </summary>
        public static Task<bool> WaitOneAsync(this WaitHandle handle)
        {
            var completion = new TaskCompletionSource<bool>();
            ThreadPool.RegisterWaitForSingleObject(handle, (state, timedOut) => completion.TrySetResult(!timedOut), null, Timeout.Infinite, true);
            return completion.Task;
        }
    }
}
