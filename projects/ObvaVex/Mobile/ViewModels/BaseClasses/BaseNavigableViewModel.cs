using ObvaVex.Components.ViewModels;
using ObvaVex.Mobile.Contracts;

namespace ObvaVex.Mobile.ViewModels.BaseClasses
{
    /// <summary>
    /// Base class of the screens: a view model shown in a page of its own by the navigation service.
    /// Initialize runs when the screen is shown, Release when it goes, OnFinalize and OnDispose when
    /// its page is removed for good.
    /// </summary>
    public abstract class BaseNavigableViewModel : BaseServicesViewModel, INavigableViewModel
    {
        #region Attributes

        private string pageTitle;
        private bool showInChildPage = true;
        private bool isModal;
        private bool isInitialized;
        private bool isFinalized;

        #endregion
        #region Properties

        /// <summary>
        /// Gets or sets the title of the page.
        /// </summary>
        public string PageTitle { get => pageTitle; set => SetProperty(ref pageTitle, value); }

        /// <summary>
        /// Gets or sets whether the screen is pushed over the current one (true) or replaces the
        /// navigation root (false).
        /// </summary>
        public bool ShowInChildPage { get => showInChildPage; set => SetProperty(ref showInChildPage, value); }

        /// <summary>
        /// Gets or sets whether the screen is shown modally, over all the others.
        /// </summary>
        public bool IsModal { get => isModal; set => SetProperty(ref isModal, value); }

        #endregion
        #region Methods

        /// <summary>
        /// Shows the screen; it may be called from any thread.
        /// </summary>
        public void Appear()
        {
            isFinalized = false;
            IoC.Instance.Resolve<INavigationService>().Show(this);
        }

        /// <summary>
        /// Closes the screen.
        /// </summary>
        public void Disappear()
        {
            IoC.Instance.Resolve<INavigationService>().Close(this);
        }

        /// <summary>
        /// Prepares the screen once it is shown.
        /// </summary>
        public virtual void Initialize()
        {
            isInitialized = true;
        }

        /// <summary>
        /// Undoes what Initialize did; a second call does nothing more.
        /// </summary>
        public virtual void Release()
        {
            isInitialized = false;
        }

        /// <summary>
        /// Called by the navigation service once the page is shown: initializes the screen unless it is already.
        /// </summary>
        internal void OnShown()
        {
            if (!isInitialized)
                Initialize();
        }

        /// <summary>
        /// Called by the navigation service when the page is removed for good: finalizes and disposes the screen once.
        /// </summary>
        internal void OnRemoved()
        {
            if (isFinalized)
                return;
            isFinalized = true;
            OnFinalize();
            OnDispose();
        }

        /// <summary>
        /// Runs when the page is removed for good; releases the screen.
        /// </summary>
        protected virtual void OnFinalize()
        {
            if (isInitialized)
                Release();
        }

        /// <summary>
        /// Runs after OnFinalize, when the page is discarded: frees what the screen holds.
        /// </summary>
        protected virtual void OnDispose()
        {
        }

        #endregion
    }
}
