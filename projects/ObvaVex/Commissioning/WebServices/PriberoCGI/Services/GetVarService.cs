/*
 * Serves getvar.csv by turning request parameters into a list of profile parameters and writing
 * them as CSV rows. With no body and no query, every parameter is returned. Otherwise the
 * name=value pairs from the POST body or the GET query select parameters by name, by generated id,
 * or all at once with all=1. Each pair adds its matches in request order, so repeated pairs give
 * repeated rows and unmatched pairs add nothing.
 */
using ObvaVex.Commissioning.BusinessModels;
using ObvaVex.Commissioning.ViewModels;
using ObvaVex.Commissioning.WebServices.PriberoCGI.DataModels.Response;
using ObvaVex.Utils;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;

namespace ObvaVex.Commissioning.WebServices.PriberoCGI.Services
{
    /// <summary>
    /// This sample calls the service passing all the requested parameters:
    /// 
    ///     # Read a single variable by name and get all the attributes
    ///     http://xxx.xxx.xxx.xxx/getvar.csv?name=FZN
    /// 
    ///     # Read a single variable by its generated ID and get all the attributes
    ///     http://xxx.xxx.xxx.xxx/getvar.csv?id=62506
    /// 
    ///     # Read all variables
    ///     http://xxx.xxx.xxx.xxx/getvar.csv?all=1    [all]->attribute name, [1]->attribute value
    /// 
    /// </summary>
    /// <seealso cref="ObvaVex.Commissioning.WebServices.PriberoCGI.Services.IPriberoCGIResponseService" />
    public class GetVarService : IPriberoCGIResponseService
    {
        private readonly WorkspaceDesignerViewModel workspaceDesignerViewModel;

        private const string VALUE_SEPARATOR = "=";
        private const string NAME = "name";
        private const string ID = "id";
        private const string ALL = "all";

        public GetVarService(WorkspaceDesignerViewModel workspaceDesignerViewModel)
        {
            if (workspaceDesignerViewModel == null)
                throw new ArgumentNullException("workspaceDesignerViewModel");

            this.workspaceDesignerViewModel = workspaceDesignerViewModel;
        }
        
        #region IPriberoCGIResponseService

        public void ComposePriberoCGIResponse(HttpListenerContext context)
        {
            var response = new GetVarResponse();
            var results = new List<GetVarResult>();

            // A request with neither a body nor a query string, such as a plain GET of getvar.csv,
            // lists every parameter of the active profile.
            if (context.Request.ContentLength64 == 0 && context.Request.QueryString.Count == 0)
                results.AddRange(workspaceDesignerViewModel.ActiveProfile.Parameters.Select(x => new GetVarResult(x)));
            else
            {
                var parameters = string.Empty;

                if (context.Request.HttpMethod == "POST")
                {
                    // The POST body is read whole with the system default encoding and then split
                    // into pairs the same way as a query string.
                    using (var reader = new StreamReader(context.Request.InputStream, Encoding.Default))
                    {
                        parameters = reader.ReadToEnd();
                    }
                }
                else if (context.Request.HttpMethod == "GET")
                {
                    // The raw text after the last question mark is used without URL decoding. For
                    // example, /getvar.csv?name=FZN yields name=FZN, and encoded characters stay
                    // encoded.
                    parameters = context.Request.RawUrl.Split(new char[] { '?' }).Last();
                }

                // [name]=[value]
                foreach (var nameValue in parameters.Split(new char[] { '&' }))
                {
                    // Pairs without an equals sign are skipped, including the empty piece left by
                    // a trailing ampersand.
                    if (nameValue.IndexOf(VALUE_SEPARATOR) < 0)
                        continue;

                    ProfileParameter parameter = null;

                    // Filter from query string
                    switch (nameValue.Substring(0, nameValue.IndexOf(VALUE_SEPARATOR)))
                    {
                        case NAME:
                            workspaceDesignerViewModel.ActiveProfile.TryGetParameter(
                                nameValue.Substring(nameValue.IndexOf(VALUE_SEPARATOR) + 1),
                                out parameter);
                            break;
                        case ID:
                            int id = -1;
                            // An id that is not an integer finds nothing. A matching hash selects
                            // the first parameter whose name hashes to that id.
                            if (int.TryParse(nameValue.Substring(nameValue.IndexOf(VALUE_SEPARATOR) + 1), out id))
                            {
                                parameter = workspaceDesignerViewModel.ActiveProfile
                                    .Parameters
                                    .FirstOrDefault(
                                        param => PriberoCGIUtilities.GetParameterGeneratedId(param) == id);
                            }
                            break;
                        case ALL:
                            int allValue = -1;
                            // Only the value 1 lists everything, so all=0 or all=yes adds nothing.
                            // These rows are added directly, which leaves parameter null, so no
                            // extra row follows.
                            if (int.TryParse(nameValue.Substring(nameValue.IndexOf(VALUE_SEPARATOR) + 1), out allValue)
                                && allValue == 1)
                            {
                                foreach (var param in workspaceDesignerViewModel.ActiveProfile.Parameters)
                                    results.Add(new GetVarResult(param));
                            }
                            break;
                        default:
                            break;
                    }

                    // Name and id lookups add at most one row per pair, and a failed lookup leaves
                    // parameter null and adds none.
                    if (parameter != null)
                        results.Add(new GetVarResult(parameter));
                }
            }
            
            response.result = results;

            context.Response.ContentType = "text/csv";
            context.Response.ContentEncoding = Encoding.UTF8;

            // After the CSV content type and UTF-8 encoding are set, CsvUtils writes the rows
            // straight to the response stream.
            CsvUtils.ToCsv<GetVarResult>(response.result, context.Response.OutputStream);
        }

        #endregion
    }
}
