using System.Threading;

namespace ObvaVex.Commissioning.Mobile.Services.Contracts
{
    /// <summary>
    /// Tracks the long tasks the user sees progress of.
    /// </summary>
    public interface ITaskManager
    {
        /// <summary>
        /// Starts tracking a task, whose progress shows the given message, until it completes or the token is canceled.
        /// </summary>
        /// <param name="name">The task's name.</param>
        /// <param name="token">The token that cancels the task.</param>
        /// <param name="messageKey">The key of the message shown while the task runs.</param>
        /// <returns>The token the task runs under: canceled when the task is.</returns>
        CancellationToken CreateProgressCompleteToken(string name, CancellationToken token, string messageKey);
    }
}
