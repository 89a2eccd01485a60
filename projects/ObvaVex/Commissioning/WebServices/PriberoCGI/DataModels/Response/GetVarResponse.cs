/*
 * Turns one Parameter into a getvar CSV row holding its name, generated id, description, data
 * type, access flag and current value as text.
 */
using ObvaVex.Commissioning.BusinessModels;
using ObvaVex.Commissioning.WebServices.PriberoCGI.Services;
using System.Collections.Generic;

namespace ObvaVex.Commissioning.WebServices.PriberoCGI.DataModels.Response
{
    public class GetVarResponse
    {
        public IEnumerable<GetVarResult> result { get; set; }
    }

    public class GetVarResult
    {
        public string name { get; set; }
        public int id { get; set; }
        public string desc { get; set; }
        public string type { get; set; }
        public string access { get; set; }
        public string val { get; set; }

        public GetVarResult(Parameter parameter)
        {
            name = parameter.Name;
            // The id is the hash of the parameter name, which is the same value that
            // getvar.csv?id= and setvar use to look parameters up.
            id = PriberoCGIUtilities.GetParameterGeneratedId(parameter);
            desc = parameter.Description;
            type = parameter.DataType;
            // Read-only parameters show R and all others show RW.
            access = parameter.ReadOnly ? "R" : "RW";
            val = parameter.Value.ToString();
        }
    }
}
