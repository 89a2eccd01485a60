using System;
using System.Threading.Tasks;

namespace ObvaVex.Components.Services
{
    /// <summary>
    /// Runs work on the user-interface thread.
    /// </summary>
    public interface IDispatcherService
    {
        /// <summary>
        /// Runs an action on the user-interface thread.
        /// </summary>
        /// <returns>A task that ends when the action has run.</returns>
        Task ExecuteOnUiThread(Action action);

        /// <summary>
        /// Runs asynchronous work on the user-interface thread.
        /// </summary>
        /// <returns>A task that ends when the work has ended.</returns>
        Task ExecuteOnUiThread(Func<Task> action);

        /// <summary>
        /// Runs asynchronous work that gives a result on the user-interface thread.
        /// </summary>
        Task<T> ExecuteOnUiThread<T>(Func<Task<T>> action);
    }
}
