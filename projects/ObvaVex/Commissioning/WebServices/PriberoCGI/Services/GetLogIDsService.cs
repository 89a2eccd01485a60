/*
 * Answers getlogids.csv with the fixed body [] for every request, whatever its method or query,
 * and labels the reply as UTF-8 CSV.
 */
using ObvaVex.Commissioning.ViewModels;
using System.IO;
using System.Net;
using System.Text;

namespace ObvaVex.Commissioning.WebServices.PriberoCGI.Services
{
    /// <summary>
    /// Used to be able to show the history events from the platform
    /// </summary>
    /// <seealso cref="ObvaVex.Commissioning.WebServices.PriberoCGI.Services.IPriberoCGIResponseService" />
    public class GetLogIDsService : IPriberoCGIResponseService
    {
        #region Constants

        private const string ACTION = "action";
        private const string GET_ACTIVE = "getActive";
        private const string GET_HISTORY = "getHistory";
        private const string GET_ALL = "getAll";
        private const string RESET_ALARM = "resetAlarm";
        private const string WIPE_HISTORY = "wipeHistory";

        #endregion

        #region IPriberoCGIResponseService

        public void ComposePriberoCGIResponse(HttpListenerContext context)
        {
            // No log ids are looked up; the body is always this literal text.
            var content = "[]";
            // The same encoding object labels the response and encodes the body, so the header and
            // the bytes agree.
            Encoding encoding = Encoding.UTF8;
            
            context.Response.ContentType = "text/csv";
            context.Response.ContentEncoding = encoding;
            // Disposing the writer flushes the text and closes the output stream, which ends the
            // response.
            using (var writer = new StreamWriter(context.Response.OutputStream, encoding))
            {
                writer.Write(content);
            }
        }

        #endregion
    }
}
