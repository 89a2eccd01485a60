using System;
using System.Collections.Generic;
using System.Net;
using ObvaVex.Commissioning.Mobile.Resources;
using ObvaVex.Commissioning.ViewModels;
using ObvaVex.Commissioning.WebServices;
using ObvaVex.Commissioning.WebServices.Atvise.Services;

namespace ObvaVex.Commissioning.Mobile.ViewModels.BaseClasses
{
    /// <summary>
    /// Base class to create Display viewer as WebServices content
    /// </summary>
    public class WebContentViewModel : InteractionCommandsViewModel
    {
        #region Managers

        /// <summary>
        /// Local server manager.
        /// </summary>
        private LocalServersManager localServersManager;

        /// <summary>
        /// Gets the manager that handles the web service.
        /// </summary>
        protected LocalServersManager LocalServersManager
        {
            // Resolved on first use and cached for the life of the view model.
            get { return this.localServersManager ?? (this.localServersManager = IoC.Instance.Resolve<LocalServersManager>()); }
        }

        /// <summary>
        /// Local Atvise manager.
        /// </summary>
        private AtviseManager atviseManager;

        /// <summary>
        /// Gets the WS service manager.
        /// </summary>
        protected AtviseManager AtviseManager
        {
            get { return this.atviseManager ?? (this.atviseManager = IoC.Instance.Resolve<AtviseManager>()); }
        }

        #endregion

        #region Properties

        #region WebContentUrl

        /// <summary>
        /// Path to webContent html source
        /// </summary>
        private string webContentUrl;

        /// <summary>
        ///Path to webContent html source
        /// </summary>
        public string WebContentUrl
        {
            get { return this.webContentUrl; }
            set { this.SetProperty(ref webContentUrl, value); }
        }

        #endregion

        #region Domain

        /// <summary>
        /// Web service domain name
        /// </summary>
        private string domain;

        /// <summary>
        /// Web service domain name
        /// </summary>
        public string Domain
        {
            get { return this.domain; }
            set { this.SetProperty(ref domain, value); }
        }

        #endregion

        #region ManageWebService

        /// <summary>
        /// Determines if Web Service must be manage in WebContent
        /// </summary>
        private bool manageWebService;

        /// <summary>
        /// Determines if Web Service must be manage in WebContent
        /// </summary>
        public bool ManageWebService
        {
            get { return this.manageWebService; }
            set { this.SetProperty(ref manageWebService, value); }
        }

        #endregion

        #region IsDebuggable

        /// <summary>
        /// User rights to enable/disable dev button bar
        /// </summary>
        private bool isDebuggable;

        /// <summary>
        /// User rights to enable/disable dev button bar
        /// </summary>
        public bool IsDebuggable
        {
            get { return this.isDebuggable; }
            set { this.SetProperty(ref isDebuggable, value); }
        }

        #endregion

        #region ForceReload

        /// <summary>
        /// Force a request from scripts
        /// </summary>
        private bool forceReload = true;

        /// <summary>
        /// Force a request from scripts
        /// </summary>
        public bool ForceReload
        {
            get { return this.forceReload; }
            set { this.SetProperty(ref forceReload, value); }
        }

        #endregion

        private IEnumerable<Cookie> cookies;

        public IEnumerable<Cookie> Cookies
        {
            get { return this.cookies; }
            // Unlike the other properties, this always raises PropertyChanged, even when the same
            // sequence is assigned again.
            set 
            { 
                this.cookies = value;
                this.OnPropertyChanged(nameof(this.Cookies));
            }
        }

        #endregion
       
       #region Constructor

        /// <summary>
        /// Initializes a new instance of the <see cref="WebContentViewModel" /> class.
        /// </summary>
        public WebContentViewModel()
        {
            this.ManageWebService = true;
            // The URL is taken once at construction; Initialize throws if it is still null or
            // empty then.
            this.WebContentUrl = this.AtviseManager.GetWebContentUrl();
        }

        #endregion

        /// <summary>
        /// Set web Root Path.
        /// </summary>
        public void SetRootFolder(string rootFolder)
        {
            LocalServersManager.FilesRootPath = rootFolder;
        }


        #region Initialize

        /// <summary>
        /// Whether Initialize pushed the root display, which OnFinalize then pops.
        /// </summary>
        private bool rootDisplayPushed;

        /// <summary>
        /// Initializes the current view model and open content
        /// </summary>
        public override void Initialize()
        {
            base.Initialize();
         
            if (string.IsNullOrEmpty(WebContentUrl))
                throw new ArgumentNullException(nameof(WebContentUrl));

            // The display stack is only reset when this view model manages the web service and the
            // local server is not already running, so an active session keeps its stack.
            if (ManageWebService && !LocalServersManager.IsActive)
            {
                AtviseManager.Clear();
                AtviseManager.AddDisplayToStack("_ root _");
                rootDisplayPushed = true;
            }

            // The developer button bar follows the current user's developer rights each time the
            // view model is initialized.
            this.IsDebuggable = IoC.Instance.Resolve<WorkspaceDesignerViewModel>().IsDeveloperUser;
        }

        #endregion

        #region Loading

        /// <summary>
        /// Hooks with empty bodies for subclasses to show and hide a loading state.
        /// </summary>
        public virtual void ShowLoading()
        { }

        public virtual  void HideLoading()
        { }

        #region Error

        /// <summary>
        /// Method to manage retry policy
        /// </summary>
        public virtual void OnError()
        { }

        #endregion

        #endregion

        /// <summary>
        /// Releases the current view model.
        /// </summary>
        protected override void OnFinalize()
        {
            // Pops the display this view model pushed, only when its Initialize pushed one,
            // keeping the stack balanced with Initialize.
            if (rootDisplayPushed)
            {
                rootDisplayPushed = false;
                AtviseManager.RemoveAndGetLastStackDisplay();
            }
            // Release runs here so the project-changed handler is detached before the base
            // finalization.
            this.Release();

            base.OnFinalize();
        }
    }
}
