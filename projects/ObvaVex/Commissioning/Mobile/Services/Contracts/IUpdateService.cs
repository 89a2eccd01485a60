using System;
using System.Threading.Tasks;
using ObvaVex.Components.Services;

namespace ObvaVex.Commissioning.Mobile.Services.Contracts
{
    /// <summary>
    /// Updates the connected controller from a firmware pack.
    /// </summary>
    public interface IUpdateService
    {
        /// <summary>
        /// Flashes a pack to the workspace's controller in the background.
        /// </summary>
        /// <param name="onDone">Receives the error text, or null on success, once the update ends.</param>
        /// <param name="operation">Shows the progress; canceling it stops the update. May be null.</param>
        Task Update(MobileWorkspace workspace, Action<string> onDone, byte[] pack, LoadingOperation operation);
    }
}
