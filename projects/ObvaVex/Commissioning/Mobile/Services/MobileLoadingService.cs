using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using ObvaVex.Components.Services;
using ObvaVex.Services;

namespace ObvaVex.Commissioning.Mobile.Services
{
    /// <summary>
    /// Runs long work off the calling thread and keeps the operations that are running, so they can be
    /// shown and canceled.
    /// </summary>
    public class MobileLoadingService : ILoadingService
    {
        #region Properties

        /// <summary>
        /// Gets the operations that are running.
        /// </summary>
        public List<LoadingOperation> Operations { get; } = new List<LoadingOperation>();

        #endregion
        #region Methods

        /// <inheritdoc />
        public Task<bool> ExecuteOperationAsync(LoadingOperation operation, Action action)
        {
            return ExecuteOperationAsync(operation, () => { action(); return Task.CompletedTask; });
        }

        /// <inheritdoc />
        public async Task<bool> ExecuteOperationAsync(LoadingOperation operation, Func<Task> action)
        {
            lock (Operations)
                Operations.Add(operation);
            try
            {
                await Task.Run(action);
                return !operation.IsCanceled;
            }
            catch (Exception ex)
            {
                IoC.Instance.Resolve<ILoggerService>().Info($"{operation.Title}: {ex}");
                return false;
            }
            finally
            {
                lock (Operations)
                    Operations.Remove(operation);
                operation.IsCompleted = true;
            }
        }

        #endregion
    }
}
