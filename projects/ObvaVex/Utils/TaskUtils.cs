using System;
using System.Diagnostics;
using System.Threading.Tasks;

namespace ObvaVex.Utils
{
    /// <summary>
    /// Runs work in the background; a failure is logged and does not reach the caller.
    /// </summary>
    public static class TaskUtils
    {
        /// <summary>
        /// Runs an action in the background.
        /// </summary>
        /// <param name="name">The name the work is logged under.</param>
        public static Task DoAction(Action action, string name = null)
        {
            return DoAction(() => { action(); return Task.CompletedTask; }, name);
        }

        /// <summary>
        /// Runs asynchronous work in the background after a delay.
        /// </summary>
        /// <param name="milliseconds">The delay.</param>
        /// <param name="name">The name the work is logged under.</param>
        public static Task DoActionDelayed(int milliseconds, Func<Task> action, string name = null)
        {
            return DoAction(async () =>
            {
                await Task.Delay(milliseconds);
                await action();
            }, name);
        }

        /// <summary>
        /// Gets a task that ends after a delay.
        /// </summary>
        public static Task Delay(int milliseconds) => Task.Delay(milliseconds);

        /// <summary>
        /// Runs asynchronous work in the background.
        /// </summary>
        /// <param name="name">The name the work is logged under.</param>
        public static Task DoAction(Func<Task> action, string name = null)
        {
            return Task.Run(async () =>
            {
                try
                {
                    await action();
                }
                catch (Exception ex)
                {
                    Trace.TraceError($"{name ?? action.Method.Name}: {ex}");
                }
            });
        }
    }
}
