using System.Net;

namespace ObvaVex.Commissioning.WebServices.PriberoCGI.Services
{
    /// <summary>
    /// Writes the response of one CGI endpoint.
    /// </summary>
    public interface IPriberoCGIResponseService
    {
        /// <summary>
        /// Writes the response to the request.
        /// </summary>
        void ComposePriberoCGIResponse(HttpListenerContext context);
    }
}
