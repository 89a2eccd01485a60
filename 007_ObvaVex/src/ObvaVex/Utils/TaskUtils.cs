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
