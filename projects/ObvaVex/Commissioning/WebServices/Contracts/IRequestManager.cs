using System.Net;

namespace ObvaVex.Commissioning.WebServices.Contracts
{
    /// <summary>
    /// Answers the requests of the local web server that it recognises.
    /// </summary>
    public interface IRequestManager
    {
        /// <summary>
        /// Answers the request if it is one of this manager's.
        /// </summary>
        /// <returns>True when the request was answered.</returns>
        bool ManageRequest(HttpListenerContext context);
    }
}
