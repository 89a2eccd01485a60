/*
 * Serves the alarms.cgi endpoint, where the action query parameter picks one of five operations,
 * all carried out through the workspace designer view model. It can read the active alarms, the
 * alarm history or both, reset alarms, or wipe the history. Reads fill response models, and
 * WriteCsvResponse joins whichever models were filled into one CSV body. Reset, wipe, unknown and
 * missing actions leave both models null, so they still answer with an empty CSV body.
 */
using CsvHelper.Configuration;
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
    public class AlarmsCGIService : IPriberoCGIResponseService
    {
        #region Constants

        private const string ACTION = "action";
        private const string ID = "id";
        private const string GET_ACTIVE = "getActive";
        private const string GET_HISTORY = "getHistory";
        private const string GET_ALL = "getAll";
        private const string RESET_ALARM = "resetAlarm";
        private const string WIPE_HISTORY = "wipeHistory";

        #endregion

        #region Members

        private readonly WorkspaceDesignerViewModel workspaceDesigner;

        #endregion

        public AlarmsCGIService(WorkspaceDesignerViewModel workspaceDesigner)
        {
            if (workspaceDesigner == null)
                throw new ArgumentNullException("workspaceDesigner");

            this.workspaceDesigner = workspaceDesigner;
        }

        private AlarmsGetActiveResponse GetAlarmsGetActiveResponse()
        {
            // ToList enumerates the active alarms at once, so the rows reflect the alarms present
            // when the request is handled.
            return new AlarmsGetActiveResponse { result = workspaceDesigner.GetActiveAlarms().Select(alarm => new AlarmsGetActiveResult(alarm)).ToList() };
        }

        private AlarmsGetHistoryResponse GetAlarmsGetHistoryResponse()
        {
            var result = new List<AlarmsGetHistoryResult>();

            // History rows are ordered by timestamp value, newest first.
            foreach (var alarm in workspaceDesigner.GetAlarmsHistory().OrderByDescending(alarm => alarm.TimeStamp.Value))
                result.Add(new AlarmsGetHistoryResult(alarm));

            return new AlarmsGetHistoryResponse { result = result };
        }

        /// <summary>
        /// Either model may be null, and a null model adds no section. When both models are
        /// present, the active table comes first and the history table follows. Both tables are
        /// converted with the same header-enabled configuration.
        /// </summary>
        private void WriteCsvResponse(AlarmsGetActiveResponse responseActive, AlarmsGetHistoryResponse responseHistory, TextWriter writer)
        {
            var content = new StringBuilder();

            // Header
            var configuration = CsvUtils.GetDefaultConfiguration();
            configuration.HasHeaderRecord = true;

            // Rows
            if (responseActive != null)
                content.Append(CsvUtils.ToCsv<AlarmsGetActiveResult>(responseActive.result, configuration));

            if (responseHistory != null)
            {
                if (content.Length > 0)
                {
                    // The length check keeps the separating line breaks out when only history is
                    // sent, so they appear only between two tables.
                    content.Append("\r\n");
                    content.Append("\r\n");
                }

                content.Append(CsvUtils.ToCsv<AlarmsGetHistoryResult>(responseHistory.result, configuration));
            }

            writer.Write(content.ToString());
        }

        #region IPriberoCGIResponseService

        public void ComposePriberoCGIResponse(HttpListenerContext context)
        {
            // Only GET requests are answered; any other method returns without writing anything to
            // the response.
            if (context.Request.HttpMethod == "GET" && context.Request.QueryString.Count >= 0)
            {
                AlarmsGetActiveResponse alarmsActiveResponse = null;
                AlarmsGetHistoryResponse alarmsHistoryResponse = null;

                // A missing action reads as null and matches no case, so the reply is an empty CSV
                // body.
                switch (context.Request.QueryString[ACTION])
                {
                    case GET_ACTIVE:
                        alarmsActiveResponse = GetAlarmsGetActiveResponse();
                        break;
                    case GET_HISTORY:
                        alarmsHistoryResponse = GetAlarmsGetHistoryResponse();
                        break;
                    case GET_ALL:
                        alarmsActiveResponse = GetAlarmsGetActiveResponse();
                        alarmsHistoryResponse = GetAlarmsGetHistoryResponse();
                        break;
                    case RESET_ALARM:
                        var alarmId = context.Request.QueryString[ID];
                        // Without an id, every alarm is reset. With an id that is not an integer,
                        // nothing is reset. For example, id=3 resets alarm 3 and id=abc does
                        // nothing.
                        if (alarmId == null)
                        {
                            workspaceDesigner.ResetAlarms();
                        }
                        else
                        {
                            int alarmNumber;
                            if (int.TryParse(alarmId, out alarmNumber))
                            {
                                workspaceDesigner.ResetAlarm(alarmNumber);
                            }
                        }
                        break;
                    case WIPE_HISTORY:
                        workspaceDesigner.WipeHistory();
                        break;
                }

                context.Response.ContentType = "text/csv";
                context.Response.ContentEncoding = Encoding.UTF8;
                // Disposing the writer flushes the CSV text and closes the response output stream,
                // which finishes the response.
                using (var writer = new StreamWriter(context.Response.OutputStream, Encoding.UTF8))
                {
                    WriteCsvResponse(alarmsActiveResponse, alarmsHistoryResponse, writer);
                }
            }
        }

        #endregion
    }
}
