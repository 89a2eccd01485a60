using System;
using System.Threading.Tasks;
using ObvaVex.Components.Services;
using Xamarin.Forms;

namespace ObvaVex.Mobile.Services
{
    /// <summary>
    /// Runs work on the platform's main thread, at once when the caller is already on it.
    /// </summary>
    public class DispatcherService : IDispatcherService
    {
        /// <inheritdoc />
        public Task ExecuteOnUiThread(Action action) => Device.InvokeOnMainThreadAsync(action);

        /// <inheritdoc />
        public Task ExecuteOnUiThread(Func<Task> action) => Device.InvokeOnMainThreadAsync(action);

        /// <inheritdoc />
        public Task<T> ExecuteOnUiThread<T>(Func<Task<T>> action) => Device.InvokeOnMainThreadAsync(action);
    }
}
