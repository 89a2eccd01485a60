/*
 * Turns one Alarm into a history row holding its time, code value, code name and event text. The
 * wrapper holds the rows that the alarms service writes out as CSV, newest first.
 */
using ObvaVex.Commissioning.BusinessModels;
using System.Collections.Generic;

namespace ObvaVex.Commissioning.WebServices.PriberoCGI.DataModels.Response
{
    public class AlarmsGetHistoryResponse
    {
        public IEnumerable<AlarmsGetHistoryResult> result { get; set; }
    }

    public class AlarmsGetHistoryResult
    {
        public string TIME { get; set; }
        public string ID { get; set; }
        public string NAME { get; set; }
        public string EVENT { get; set; }
        public string VAR1 { get; set; }
        public string VAR2 { get; set; }

        public AlarmsGetHistoryResult(Alarm alarm)
        {
            TIME = alarm.TimeStamp.ValueUnion.Value.DATE.ToString();
            ID = alarm.Code.Value;
            NAME = alarm.Code.Name;
            // The status integer is cast to AlarmStatus, so EVENT holds that enum member's name,
            // or the bare number when no member has that value.
            EVENT = ((AlarmStatus)alarm.Status.ValueUnion.Value.INT).ToString();
        }
    }
}
