using System.IO;
using System.Net;
using System.Text;
using Newtonsoft.Json;

namespace ObvaVex.Commissioning.WebServices.Atvise.Services
{
    /// <summary>
    /// An Atvise endpoint: it reads the request from the JSON body, acts on it and answers with the JSON bool
    /// of its success.
    /// </summary>
    /// <typeparam name="TRequest">The request model of the body.</typeparam>
    public abstract class BaseAtviseService<TRequest> where TRequest : class
    {
        #region Methods

        /// <summary>
        /// Answers a request; a body that is not the JSON of a request is answered false.
        /// </summary>
        public void ComposeResponse(HttpListenerContext context)
        {
            TRequest request;
            using (var reader = new StreamReader(context.Request.InputStream, Encoding.UTF8))
            {
                try
                {
                    request = JsonConvert.DeserializeObject<TRequest>(reader.ReadToEnd());
                }
                catch (JsonException)
                {
                    request = null;
                }
            }

            var result = request != null && CreateRequestedViewModel(request);
            context.Response.ContentType = "application/json";
            context.Response.ContentEncoding = Encoding.UTF8;
            using (var writer = new StreamWriter(context.Response.OutputStream, new UTF8Encoding(false)))
            {
                writer.Write(JsonConvert.SerializeObject(result));
            }
        }

        /// <summary>
        /// Acts on a request, showing what it asks for.
        /// </summary>
        /// <returns>True when done.</returns>
        protected abstract bool CreateRequestedViewModel(TRequest request);

        #endregion
    }
}
