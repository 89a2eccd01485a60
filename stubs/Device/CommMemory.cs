// Stand-in for the controller's communication library: the background monitoring of controller memory. The
// simulated controller's memory is read on demand, so this only keeps the monitoring state.
namespace ObvaVex.Communication
{
    using System.Collections.Generic;

    /// <summary>
    /// Background monitoring of a controller's memory through a master.
    /// </summary>
    public class CommMemory
    {
        #region [Fields]

        private readonly List<(uint Address, int Length)> readSections = new List<(uint Address, int Length)>();
        private readonly ICommMaster master;

        #endregion

        #region [Construction]

        /// <summary>
        /// Initializes a new instance of the <see cref="CommMemory" /> class.
        /// </summary>
        /// <param name="master">The link to monitor through.</param>
        public CommMemory(ICommMaster master)
        {
            this.master = master;
        }

        #endregion

        #region [Properties]

        /// <summary>Gets whether monitoring runs.</summary>
        public bool IsMonitoring { get; private set; }

        #endregion

        #region [Methods]

        /// <summary>Starts monitoring.</summary>
        public void ActiveMonitoring() => this.IsMonitoring = true;

        /// <summary>Stops monitoring.</summary>
        public void DeactiveMonitoring() => this.IsMonitoring = false;

        /// <summary>Forgets every memory section registered for reading.</summary>
        public void ClearReadSections() => this.readSections.Clear();

        #endregion
    }
}
