using System;
using System.Threading.Tasks;

namespace ObvaVex.Components.Services
{
    /// <summary>
    /// Runs long work off the calling thread while a loading operation shows its progress.
    /// </summary>
    public interface ILoadingService
    {
        /// <summary>
        /// Runs work while the operation is shown.
        /// </summary>
        /// <returns>True when the work ran to its end, false when it failed or was canceled.</returns>
        Task<bool> ExecuteOperationAsync(LoadingOperation operation, Action action);

        /// <summary>
        /// Runs asynchronous work while the operation is shown.
        /// </summary>
        /// <returns>True when the work ran to its end, false when it failed or was canceled.</returns>
        Task<bool> ExecuteOperationAsync(LoadingOperation operation, Func<Task> action);
    }
}
