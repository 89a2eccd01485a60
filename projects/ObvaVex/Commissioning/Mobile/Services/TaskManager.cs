using System.Threading;
using ObvaVex.Commissioning.Mobile.Services.Contracts;

namespace ObvaVex.Commissioning.Mobile.Services
{
    /// <summary>
    /// Gives the long tasks the tokens they run under.
    /// </summary>
    public class TaskManager : ITaskManager
    {
        #region Methods

        /// <inheritdoc />
        /// <remarks>The task's end is not reported, so no progress is shown: the token is the given one, linked.</remarks>
        public CancellationToken CreateProgressCompleteToken(string name, CancellationToken token, string messageKey)
        {
            return CancellationTokenSource.CreateLinkedTokenSource(token).Token;
        }

        #endregion
    }
}
