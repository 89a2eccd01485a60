/*
 * Turns one Alarm into a row for the active-alarms CSV reply, holding its code value, code name
 * and timestamp text. The wrapper holds the list of rows that the alarms service writes out.
 */
using ObvaVex.Commissioning.BusinessModels;
using ObvaVex.Commissioning.WebServices.PriberoCGI.Services;
using System.Collections.Generic;

namespace ObvaVex.Commissioning.WebServices.PriberoCGI.DataModels.Response
{
    public class AlarmsGetActiveResponse
    {
        public IEnumerable<AlarmsGetActiveResult> result { get; set; }
    }

    public class AlarmsGetActiveResult
    {
        public string id { get; set; }
        public string name { get; set; }
        public string timestamp { get; set; }

        public AlarmsGetActiveResult(Alarm alarm)
        {
            id = alarm.Code.Value;
            name = alarm.Code.Name;
            // The timestamp is the DATE member of the value union, turned to text with its default
            // ToString format.
            timestamp = alarm.TimeStamp.ValueUnion.Value.DATE.ToString();
        }
    }
}
