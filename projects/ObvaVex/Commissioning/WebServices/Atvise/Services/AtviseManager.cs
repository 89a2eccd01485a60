using System;
using System.Collections.Generic;
using System.Net;
using ObvaVex.Commissioning.WebServices.Contracts;

namespace ObvaVex.Commissioning.WebServices.Atvise.Services
{
    /// <summary>
    /// The Atvise side of the local web server: the address of the web displays, the stack of the displays shown,
    /// and the endpoints the displays call ("openDocument" and "setAppConfig", a JSON body each). One stack serves
    /// the whole program, whichever instance uses it.
    /// </summary>
    public class AtviseManager : IRequestManager
    {
        #region Attributes

        private const string OPEN_DOCUMENT = "opendocument";
        private const string SET_APP_CONFIG = "setappconfig";

        private static readonly Stack<string> displays = new Stack<string>();

        #endregion
        #region Methods

        /// <summary>
        /// Gets the address of the web displays: the root of the local web server.
        /// </summary>
        public string GetWebContentUrl() => $"http://127.0.0.1:{LocalServersManager.Port}/";

        /// <summary>
        /// Empties the stack of the displays shown.
        /// </summary>
        public void Clear()
        {
            lock (displays)
                displays.Clear();
        }

        /// <summary>
        /// Adds a display shown on top of the stack.
        /// </summary>
        public void AddDisplayToStack(string display)
        {
            lock (displays)
                displays.Push(display);
        }

        /// <summary>
        /// Removes the display on top of the stack.
        /// </summary>
        /// <returns>The display removed, or null when the stack is empty.</returns>
        public string RemoveAndGetLastStackDisplay()
        {
            lock (displays)
                return displays.Count > 0 ? displays.Pop() : null;
        }

        /// <summary>
        /// Answers the Atvise endpoints through the program's open document and set app config services.
        /// </summary>
        public bool ManageRequest(HttpListenerContext context)
        {
            var path = context.Request.Url.AbsolutePath;
            if (path.Contains(OPEN_DOCUMENT, StringComparison.OrdinalIgnoreCase))
                IoC.Instance.Resolve<BaseOpenDocumentService>().ComposeResponse(context);
            else if (path.Contains(SET_APP_CONFIG, StringComparison.OrdinalIgnoreCase))
                IoC.Instance.Resolve<BaseSetAppConfigService>().ComposeResponse(context);
            else
                return false;
            return true;
        }

        #endregion
    }
}
