/*
 * Serves setvar.csv by reading name=value pairs from the POST body or the GET query and applying
 * them in request order. Each pair names a profile parameter, by name or else by generated id, and
 * tries to store the decoded value. Each parameter found adds one CSV row showing its value after
 * the attempt, with a status of OK, ReadOnly or Error. Unknown names add no row.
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
    /// Set variable service. 
    /// This sample calls the service passing all the requested parameters:
    /// 
    /// # Set single variable by name
    /// setvar.csv?FZN=18
    /// 
    /// # Set multiple variables, applied in order
    /// setvar.csv?FZN=75&amp;HYS=2
    /// </summary>
    /// <seealso cref="ObvaVex.Commissioning.WebServices.PriberoCGI.Services.IPriberoCGIResponseService" />
    public class SetVarService : IPriberoCGIResponseService
    {
        private readonly WorkspaceDesignerViewModel workspaceDesigner;
        
        private const string ERROR = "Error";
        private const string VALUE_SEPARATOR = "=";

        public SetVarService(WorkspaceDesignerViewModel workspaceDesignerViewModel)
        {
            if (workspaceDesignerViewModel == null)
                throw new ArgumentNullException("workspaceDesignerViewModel");
            
            this.workspaceDesigner = workspaceDesignerViewModel;
        }

        public void ComposePriberoCGIResponse(HttpListenerContext context)
        {
            // prepare the response model
            SetVarResponse setvarResponse = new SetVarResponse();
            List<SetVarResult> results = new List<SetVarResult>();
            // get the request body (data containing parameter values)
            string parameters = string.Empty;
            // A POST body is read as UTF-8, and a GET uses the raw text after the last question
            // mark. Other methods leave the text empty, so the only piece has no equals sign,
            // nothing is applied, and an empty result is written.
            if (context.Request.HttpMethod == "POST")
            {
                using (var reader = new StreamReader(context.Request.InputStream, Encoding.UTF8))
                {
                    parameters = reader.ReadToEnd();
                }
            }
            else if (context.Request.HttpMethod == "GET")
            {
                parameters = context.Request.RawUrl.Split(new char[] { '?' }).Last();
            }
            foreach (string nameValue in parameters.Split(new char[] { '&' }))
            {
                if (nameValue.IndexOf(VALUE_SEPARATOR) < 0)
                    continue;

                SetVarResult setvarResult;
                // parse the url parameter, decoding its URL and form encoding
                string parameterValue = WebUtility.UrlDecode(nameValue.Substring(nameValue.IndexOf(VALUE_SEPARATOR) + 1));
                // search the parameter on the platform
                ProfileParameter parameter;
                // The name is tried first, and the key is parsed as a generated id only when no
                // parameter has that name. A key made of digits therefore matches a parameter with
                // that literal name before any id.
                if (!workspaceDesigner.ActiveProfile.TryGetParameter(nameValue.Substring(0, nameValue.IndexOf(VALUE_SEPARATOR)), out parameter))
                {
                    // if the parameter was not found, search by id
                    int id = -1;
                    if (int.TryParse(nameValue.Substring(0, nameValue.IndexOf(VALUE_SEPARATOR)), out id))
                    {
                        parameter = workspaceDesigner.ActiveProfile.Parameters.FirstOrDefault(param => PriberoCGIUtilities.GetParameterGeneratedId(param) == id);
                    }
                }
                if (parameter != null)
                {
                    // A result of 1 means the write was kept or not attempted, and it drops to 0
                    // only when the new value fails validation. Read-only parameters are left
                    // untouched but still get a row with status ReadOnly.
                    int result = 1;
                    // set the new parameter value
                    if (!parameter.ReadOnly)
                    {
                        // apply the new value and restore the previous one when the validation fails
                        string previousValue = parameter.Value;
                        // The value is assigned first and the error reported for the Value
                        // property is read afterwards. On an error the old value is put back, so a
                        // rejected write leaves the parameter unchanged.
                        parameter.Value = parameterValue;

                        if (!string.IsNullOrWhiteSpace(parameter.GetPropertyError("Value")))
                        {
                            parameter.Value = previousValue;
                            result = 0;
                        }
                    }
                    setvarResult = new SetVarResult(parameter);
                    // The row is built after any rollback, so it shows the value the parameter
                    // actually holds. Error replaces the OK status that the row constructor set.
                    if(result == 0) setvarResult.status = ERROR;
                    results.Add(setvarResult);
                }
            }

            setvarResponse.result = results;

            context.Response.ContentType = "text/csv";
            context.Response.ContentEncoding = Encoding.UTF8;

            CsvUtils.ToCsv<SetVarResult>(setvarResponse.result, context.Response.OutputStream);
        }
    }
}
