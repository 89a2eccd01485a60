using ObvaVex.Components.Services;

namespace ObvaVex.Components.ViewModels
{
    /// <summary>
    /// Base class of the view models that use the user-interface services; each service is resolved
    /// when first used, so a view model can be built before the services are registered.
    /// </summary>
    public abstract class BaseServicesViewModel : BaseViewModel
    {
        #region Attributes

        private IDialogService dialogService;
        private ILoadingService loadingService;
        private IDispatcherService dispatcherService;
        private IPlatformService platformService;

        #endregion
        #region Properties

        /// <summary>
        /// Gets the service that shows dialogs.
        /// </summary>
        public IDialogService DialogService => dialogService ?? (dialogService = IoC.Instance.Resolve<IDialogService>());

        /// <summary>
        /// Gets the service that runs long work while showing its progress.
        /// </summary>
        public ILoadingService LoadingService => loadingService ?? (loadingService = IoC.Instance.Resolve<ILoadingService>());

        /// <summary>
        /// Gets the service that runs work on the user-interface thread.
        /// </summary>
        public IDispatcherService DispatcherService => dispatcherService ?? (dispatcherService = IoC.Instance.Resolve<IDispatcherService>());

        /// <summary>
        /// Gets the facts of the platform.
        /// </summary>
        public IPlatformService PlatformService => platformService ?? (platformService = IoC.Instance.Resolve<IPlatformService>());

        #endregion
    }
}
