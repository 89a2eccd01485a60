using System;

namespace ObvaVex
{
    /// <summary>
    /// Base class of the entities that release resources when disposed.
    /// </summary>
    public abstract class DisposableEntity : IDisposable
    {
        #region Properties

        /// <summary>
        /// Gets whether the entity has been disposed.
        /// </summary>
        public bool IsDisposed { get; private set; }

        #endregion
        #region Methods

        /// <summary>
        /// Releases the entity's resources once.
        /// </summary>
        public void Dispose()
        {
            if (IsDisposed)
                return;
            IsDisposed = true;
            OnDispose();
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// Releases the resources of a derived class.
        /// </summary>
        protected virtual void OnDispose() { }

        #endregion
    }
}
