/*
 * Builds a device-info PDF report, keeps per-file parameter filter rows in step with a JSON list
 * of displayed parameters, and records programming and parameter report entries. For parameters
 * outside any profile it writes OEM info back to the device. It also reads alarm, data, event and
 * frame logs from the device, merges alarm records into an alarm list, and assembles a "Test"
 * group of log-variable parameters from the device or from a cache. The methods share
 * UninstallationState, Workspace, CurrentCommissioningInfo, TargetOemInfo and ReportLog. The
 * filter path depends on call order: GetParametersFiltered removes flagged parameters first and
 * only then refreshes the flags from the JSON file.
 */
using Pribero.Compiler.DataModel;
using Pribero.File2Cfg;
using CsvHelper;
using CsvHelper.Configuration;
using ObvaVex.Commissioning.BusinessModels;
using ObvaVex.Commissioning.DataModels;
using ObvaVex.Commissioning.Mobile.CompilerServices;
using ObvaVex.Commissioning.Mobile.Modbus;
using ObvaVex.Commissioning.Mobile.Resources;
using ObvaVex.Commissioning.Mobile.Services.Contracts;
using ObvaVex.Commissioning.Mobile.UI.ViewModels;
using ObvaVex.Commissioning.Mobile.Utils;
using ObvaVex.Commissioning.Mobile.ViewModels.DataModel;
using ObvaVex.Commissioning.ViewModels;
using ObvaVex.Components;
using ObvaVex.Components.Services;
using ObvaVex.Components.Support;
using ObvaVex.Components.Support.ParallelReading;
using ObvaVex.Services;
using ObvaVex.Targeting;
using ObvaVex.Targeting.DataLogs;
using ObvaVex.Utils;
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.Diagnostics.CodeAnalysis;
using System.IO;
using System.Linq;
using System.Linq.Dynamic.Core;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using System.Web;
using Xamarin.Forms;
using MasterGroup = Pribero.Compiler.DataModel.ISAI_MASTER_GROUP;
using ProfileGroup = Pribero.Compiler.DataModel.ISAI_PROFILE_GROUP;

namespace ObvaVex.Commissioning.Mobile.Services
{
    public partial class MobileWorkspace : WorkspaceDesignerViewModel
    {
        /// <summary>
        /// Renders the rows of deviceInfo into an HTML table and converts it to an A4 PDF with 10
        /// mm margins. It returns the path produced by the PDF service and whether a position row
        /// was added. The caller's list is changed: the position row is appended to it before
        /// rendering.
        /// </summary>
        private async Task<(string path, bool positionSet)> CreateDeviceInfoContentAsync(IList<UI.ViewModels.InfoViewModel.InfoAdapter> deviceInfo)
        {
            var resourcesDict = IoC.Instance.Resolve<IResourcesDictionaryService>();

            bool positionSet = false;
            // A null or blank menu title falls back to the localized nameless-device text.
            string deviceName = !string.IsNullOrWhiteSpace(MenuTitle) ? MenuTitle : ApplicaStrings.NamelessDevice;
            // The machine code comes from the OV_ fields only when OV_OemID is valid; otherwise
            // the plain MachineCode is used.
            string machineCode = TargetOemInfo.OV_OemID.IsValid() ? TargetOemInfo.OV_MachineCode : TargetOemInfo.MachineCode;
            string version = Workspace.Info.Version;

            // Colons in the timestamp become dots so that the time can be part of the file name
            // built below.
            string nowFormattedWithoutWrongChars = DateTime.Now.ToString(DateUtils.DateTimeFormat).RemoveInvalidCharacters().Replace(':', '.');
            // The name is device, report label, machine code, version and time joined by
            // underscores, with a .pdf extension. Spaces left anywhere in the combined name are
            // then turned into underscores, so "My Unit" ends up as "My_Unit".
            string pdfPath = PathUtils.Combine(PersonalPaths.ReportsFolder, (string.Concat(deviceName.RemoveInvalidCharacters(), "_", ApplicaStrings.DeviceInfo, "_", machineCode, "_", version, "_", nowFormattedWithoutWrongChars, ".pdf")).Replace(' ', '_'));

            // If the registry holds no stored answer, answer stays null and the user is asked
            // below.
            IoC.Instance.Resolve<IRegistryService>().TryGetValue("CachedExportPositionAnswer.2", out bool? answer, null);
            // The question is shown only once. The Yes/No result is stored, and later reports
            // reuse it without asking again.
            if (!answer.HasValue)
            {
                answer = IoC.Instance.Resolve<IDialogService>().ShowMessage(new DialogMessageSettings(ApplicaStrings.SharePosition, null, DialogMessageType.Question, DialogButton.YesNo)) == DialogResult.Yes;
                IoC.Instance.Resolve<IRegistryService>().TrySetValue("CachedExportPositionAnswer.2", answer.Value);
            }

            // The position is looked up only when the stored or just-given answer is Yes.
            if (answer.HasValue && answer.Value)
            {
                // The location permission request runs on the UI thread, and the position is read
                // only when the returned status is Granted.
                if (await IoC.Instance.Resolve<IDispatcherService>().ExecuteOnUiThread(
                    async () => await Xamarin.Essentials.Permissions.RequestAsync<Xamarin.Essentials.Permissions.LocationWhenInUse>()) == Xamarin.Essentials.PermissionStatus.Granted)
                {
                    // A null result, meaning no position was obtained, leaves positionSet false
                    // and adds no row.
                    GeolocationPosition pos = await IoC.Instance.Resolve<IGeolocationService>().TryGetPositionAsync(5000);
                    if (pos != null)
                    {
                        // Latitude and longitude are formatted with the current culture and joined
                        // by a pipe, e.g. "45.1|9.2".
                        string position = pos.Latitude.ToString() + "|" + pos.Longitude.ToString();
                        deviceInfo.Add(new UI.ViewModels.InfoViewModel.InfoAdapter(ApplicaStrings.Position, position, null, null));
                        positionSet = true;
                    }
                }
            }

            // The same font weight is put into the CSS for the heading, the span elements, the
            // header cells and the first column.
            string fw = ApplicationUtils.GetFontWeight();
            // Braces are doubled because this is an interpolated string. Colors come from the
            // resources dictionary. Each row's name and value are HTML-encoded, and a null item or
            // null field gives an empty cell. After the rows are joined, every "16#" in the row
            // markup becomes "0x".
            var content = $@"<html>
    <head>
        <style type='text/css'>
            @font-face {{font-family: 'Roboto';src: url('Roboto-Regular.ttf')}}
            @font-face {{font-family: 'RobotoBold';src: url('Roboto-Bold.ttf')}}
            *{{font-family: 'Roboto';color: {resourcesDict.Get("Export_TextColor")};}}
            body{{padding: 1em;background-color: {resourcesDict.Get("Export_PrimaryBackgroundColor")};}}
            h1, span{{text-align: left;font-family: 'RobotoBold';font-weight: {fw};}}         
            table{{width:100%;border-spacing: 0;text-align: left;}}
            tr{{height: 3em;}}
            tr:nth-child(even){{background-color: {resourcesDict.Get("Export_SecondaryBackgroundColor")};}}
            th{{border-bottom: solid 2px {resourcesDict.Get("Export_PrimaryLineColor")};vertical-align: bottom;}}
            td{{border-bottom: solid 1px {resourcesDict.Get("Export_SecondaryLineColor")};}}
            td:nth-child(1), th{{font-family: 'RobotoBold';font-weight: {fw};}}
            td:nth-child(1){{width: 50%;}}
            td:nth-child(2){{width: 50%;}}
        </style>
    </head>
    <body>
        <h1>{ApplicaStrings.DeviceInfo}</h1>
        <p>&nbsp;</p>
        <p>{ApplicaStrings.Device}: <span>{(BleDeviceName ?? ArmillaDeviceName)}</span></p>
        <p>{ApplicaStrings.DateTime}: <span>{DateTime.Now.ToString(DateUtils.DateTimeFormat)}</span></p>
        <p>&nbsp;</p>
        <table>
            <thead>
                <tr>
                    <th>{ApplicaStrings.Info}</th>
                    <th>{ApplicaStrings.Value}</th>
                </tr>
            </thead>
            <tbody>{ string.Join(string.Empty, deviceInfo.Select(p => $@"<tr>
                    <td>{HttpUtility.HtmlEncode(p?.Name ?? "")}</td>
                    <td>{HttpUtility.HtmlEncode(p?.Value ?? "")}</td>
                </tr>")).Replace("'", "'").Replace("16#", "0x")}
            </tbody>
        </table>
    </body>
</html>";

            // Pairs the path returned by the PDF conversion with the flag that records whether the
            // position row was appended.
            return (await IoC.Instance.Resolve<IToPdfService>()?.ToPdfAsync(content, pdfPath, PageSize.IsoA4, PageMargin.CreateInMillimeters(10)), positionSet);
        }

        //// PARAMETERS FILTER METHODS

        private void UpdateFilterRows(string fileName)
        {
            // Reads and deserializes the saved JSON file again on every call. FirstOrDefault gives
            // null when no list is saved for this file name.
            var filteredParameterList = LoadDisplayedParametersLists().FirstOrDefault(o => o.FileName == fileName);
            // Marks each filter row "yes" or "no" according to whether its name is still in the
            // saved displayed list for this file; with no saved list for the file every row is
            // "no". Throws if the state has no entry for the file.
            foreach (var filterRow in this.UninstallationState.First(w => w.FileName == fileName).Parameters)
                filterRow.Exists = filteredParameterList?.Parameters.Any(x => x.Name == filterRow.Name) == true ? "yes" : "no";

            // The editor's selection is cleared once the flags have been rewritten.
            Editor.SelectedItem = null;
        }

        /// <summary>
        /// Removes from the given list, in place, every parameter whose filter row for this file is
        /// flagged "yes", and returns that file's filter rows. First throws if UninstallationState
        /// has no entry for fileName. The flags read here are the ones present before
        /// UpdateFilterRows refreshes them.
        /// </summary>
        private IList<FilterRow> FilterParameterUpdateTable(IList<ParameterData> Parameters, string fileName)
        {
            var records = this.UninstallationState.First(w => w.FileName == fileName).Parameters;

            // The OrderBy sorts the matches by their row position. Every match is removed whatever
            // the order, so the order does not change the result.
            var parametersToRemove = Parameters
                .Where(parameter => records.Any(row => row.Name == parameter.Name && row.Exists == "yes"))
                .OrderBy(p => records.IndexOf(records.First(r => r.Name == p.Name)))
                .ToArray();

            // Removal goes over the array snapshot, so the list is never changed while a LINQ
            // query over it is still being enumerated.
            foreach (var item in parametersToRemove)
                Parameters.Remove(item);

            Workspace.Labels.Languages.Select(l => new LanguageData()
            {
                Name = l.Name,
                Values = l.Values.Where(parameter => records.Any(row => row.Name == parameter.Name && row.Exists == "yes")).ToArray()
            }).ToArray();

            return records;
        }

        /// <summary>
        /// The order matters. Flagged parameters are first removed from Workspace.Parameters, the
        /// flags are then refreshed from the JSON file, and only commissioning parameters whose
        /// name is still in Workspace.Parameters are returned.
        /// </summary>
        private ParameterInfo[] GetParametersFiltered(ParameterInfo[] commissioningParameters)
        {
            var fileName = Editor.FileName;
            FilterParameterUpdateTable(Workspace.Parameters, fileName);

            UpdateFilterRows(fileName);
            return commissioningParameters.Where(commissioningParameter => Workspace.Parameters.Any(p => p.Name == commissioningParameter.Name)).ToArray();
        }

        /// <summary>
        /// Keeps a single programming report per parameter name for the current serial number. An
        /// existing entry is edited in place and a new one is added only when none exists.
        /// </summary>
        protected override ProgrammingReportInfo CreateProgrammingReport(Parameter parameter, ParameterInfo commissioningParameter, eOperationResult result)
        {
            // Uses the first profile that lists the parameter, or an empty name when no profile
            // does.
            var profileName = Workspace.Profiles
                .Where(p => p.ProfileParameters.Any(pp => pp.Name == commissioningParameter.Name))
                .Select(p => p.Name)
                .FirstOrDefault() ?? string.Empty;

            // If the name is not in Workspace.Parameters the index is -1, and the uint cast below
            // turns it into 4294967295.
            var parameterIndex = ((IEnumerable<Parameter>)Workspace.Parameters).IndexOf(Workspace.Parameters.FirstOrDefault(p => p.Name.Equals(parameter.Name)));

            ProgrammingReportInfo programmingReportInfo;
            // The assignment inside the condition keeps the found report so that it can be passed
            // by ref to the edit call.
            if ((programmingReportInfo = ReportLog.GetProgrammingReports(SerialNumber.Value).FirstOrDefault(p => p.ParameterName.Equals(parameter.Name))) == null)
                programmingReportInfo = ReportLog.AddProgrammingReportLog(SerialNumber.Value, profileName, commissioningParameter.Description, parameter.Name, (uint)parameterIndex, result);
            else
                ReportLog.EditProgrammingReportLog(ref programmingReportInfo, profileName, commissioningParameter.Description, parameter.Name, (uint)parameterIndex, result);

            return programmingReportInfo;
        }

        private Task<ParameterInfo[]> GetValidatedParameters(ParameterInfo[] commissioningParameters) => Task.FromResult(commissioningParameters);

        /// <summary>
        /// Raises a warning, then builds the list of values to merge back from filter rows across
        /// all files that are not marked WillRemove. Names containing "_b_" or "_bv_" are skipped,
        /// and duplicates are dropped.
        /// </summary>
        private Task<FirmwareClearInfo> GetClearedParameters(ParameterInfo[] commissioningParameters)
        {
            RaiseTranslatableErrorEvent(ErrorType.Warning, "UI_CONTROLLER_WILL_CLEAR_ALL_MACHINE_VALUES");

            List<ParameterInfo> parametersMergeList = new List<ParameterInfo>();
            foreach (string name in UninstallationState.SelectMany(f => f.Parameters).Where(fr => !fr.WillRemove).Select(fr => fr.Name).Where(n => !n.Contains("_b_") && !n.Contains("_bv_")).Distinct().ToList())
            {
                // A name with no matching current commissioning parameter is skipped without
                // error.
                ParameterInfo p = CurrentCommissioningInfo.Parameters.FirstOrDefault(param => param.Name == name);
                if (p != null)
                    parametersMergeList.Add(p);
            }

            // The result carries both the full commissioning set and the merge subset.
            return Task.FromResult<FirmwareClearInfo>(new MobileFirmwareClearInfo(commissioningParameters, parametersMergeList.ToArray()));
        }

        /// <summary>
        /// Returns null for names unknown to the current commissioning info. A parameter found in
        /// any profile gets a profile report indexed within that profile. Any other parameter has
        /// its current device value read, updates OEM info on the device, and gets a parameter
        /// report holding old and new values.
        /// </summary>
        protected override async Task<ParameterReportInfo> CreateParameterReport(Parameter parameter)
        {
            var commissioningParameter = CurrentCommissioningInfo.Parameters.FirstOrDefault(p => p.Name.Equals(parameter.Name));
            if (commissioningParameter == null)
                return null;

            var profileParameter = Workspace.Profiles.SelectMany(p => p.ProfileParameters).FirstOrDefault(p => p.Name.Equals(commissioningParameter.Name));
            if (profileParameter != null)
            {
                // If several profiles hold the parameter, the first one is chosen. Single below
                // throws when two profiles share that name.
                var profileName = Workspace.Profiles.Where(p => p.ProfileParameters.Any(pp => pp.Name.Equals(profileParameter.Name))).Select(p => p.Name).First();
                var parameterIndex = ((IEnumerable<ProfileParameter>)Workspace.Profiles.Single(p => p.Name.Equals(profileName)).ProfileParameters)
                    .IndexOf(Workspace.Profiles.Single(p => p.Name.Equals(profileName)).ProfileParameters.FirstOrDefault(p => p.Name.Equals(profileParameter.Name)));

                return ReportLog.AddProfileReportLog(SerialNumber.Value, profileName, profileParameter.Description, profileParameter.Name, (uint)parameterIndex, profileParameter.Value, profileParameter.OldValue);
            }
            else
            {
                // The index is the parameter's position in Workspace.Parameters, matched by the
                // commissioning name.
                var parameterIndex = ((IEnumerable<Parameter>)Workspace.Parameters).IndexOf(Workspace.Parameters.FirstOrDefault(p => p.Name.Equals(commissioningParameter.Name)));

                // Reads the value at the parameter's commissioning address and wraps it in a
                // completed task. A failed read throws instead of returning a default.
                Task<object> GetCurrent(string name) =>
                    AvalonDevice.TryGetParameterValue(CurrentCommissioningInfo.Communication, this.CurrentCommissioningInfo.GetParameterCommissioning(name).Address, 0, out object currentValue)
                        ? Task.FromResult(currentValue)
                        : throw new Exception($"Error trying to read ${name}");

                object current = await GetCurrent(commissioningParameter.Name);
                // A value that cannot be converted for this parameter also throws, so no report is
                // added without an old value.
                object oldValue = ConvertHelper.ConvertValue(current, commissioningParameter) ?? throw new Exception($"Error trying to read ${commissioningParameter.Name}");
                // originalValue is the device's current value and value is the new one, both
                // formatted with the parameter's decimals.
                string originalValue = ConvertHelper.ConvertFrom(oldValue, commissioningParameter.Decimals);
                string value = ConvertHelper.Convert(parameter.Value, commissioningParameter.Decimals);

                // The commissioning parameter keeps the unit of the parameter being reported.
                if (commissioningParameter.CurrentUnit != parameter.Unit)
                {
                    commissioningParameter.CurrentUnit = parameter.Unit;
                }

                // Runs before any OEM field is set and before WriteOemInfo.
                TargetOemInfo.UpdateOemInfo();

                // Only these exact names change an OEM field. Convert.ToUInt32 throws when value
                // is not a whole number that fits in a uint, so "12.5" or "-1" ends the method
                // with an exception.
                switch (commissioningParameter.Name)
                {
                    case "uid_pr_day":
                        TargetOemInfo.OV_DayProductionNumber = Convert.ToUInt32(value);
                        break;
                    case "uid_pr_week":
                        TargetOemInfo.OV_WeekProductionNumber = Convert.ToUInt32(value);
                        break;
                    case "uid_pr_year":
                        TargetOemInfo.OV_YearProductionNumber = Convert.ToUInt32(value);
                        break;
                    case "setup.defr+0050CB16h":
                        TargetOemInfo.OV_DayClone = Convert.ToUInt32(value);
                        break;
                    case "setup.defrost_finishe":
                        TargetOemInfo.OV_WeekClone = Convert.ToUInt32(value);
                        break;
                    case "setup.defrost_finishi":
                        TargetOemInfo.OV_YearClone = Convert.ToUInt32(value);
                        break;
                    case "setup.defrost_start_ev":
                        TargetOemInfo.OV_DayTest = Convert.ToUInt32(value);
                        break;
                    case "setup.defrost_start_in":
                        TargetOemInfo.OV_WeekTest = Convert.ToUInt32(value);
                        break;
                    case "setup.defrost_start_mi":
                        TargetOemInfo.OV_YearTest = Convert.ToUInt32(value);
                        break;
                }

                // Every parameter that reaches this point, whether or not its name matched a case,
                // marks the OEM info as programmed and writes it.
                TargetOemInfo.OV_IsProgrammed = true;
                TargetOemInfo.WriteOemInfo();
                isOwnInfoTargetOemProgrammed = true;

                return ReportLog.AddParameterReportLog(SerialNumber.Value, commissioningParameter.Description, commissioningParameter.Name, (uint)parameterIndex, value, originalValue);
            }
        }

        /// <summary>
        /// Reads the alarm log, the data log, the event log and 24 frame files in one batch
        /// request. A file that is missing from the result is parsed as an empty string.
        /// </summary>
        private async Task<(Alarm[] alarms, DataLogEntry[] dataLogs, EventLogEntry[] eventLogs, FrameLogEntry[] frameLogs)> ReadDatalogsAsync(System.Threading.CancellationToken? cancellationToken = null)
        {
            // For example, i = 3 gives the data log frames base followed by "_3.txt". The indices
            // run from 0 to 23.
            string GetFilename(UInt32 i) => $"{MobilePaths.DataLogFramesBase}_{i}.txt";

            // Concat appends the 24 frame file names after the three fixed files.
            ReadFileResult[] collection = await AvalonDevice.ReadFilesAsync(new[] { MobilePaths.AlarmLogFile, MobilePaths.DataLogBase, MobilePaths.EventLogFile }.Concat(from i in Enumerable.Range(0, 24) select GetFilename((UInt32)i)), cancellationToken);
            // Frame data is taken from every returned file with the frames prefix and a .txt
            // suffix, in the order the device returned them.
            return (
                ParseAlarmLogHexData(collection.FirstOrDefault(w => w.FileName == MobilePaths.AlarmLogFile)?.Data ?? String.Empty),
                ParseDataLogHexData(collection.FirstOrDefault(w => w.FileName == MobilePaths.DataLogBase)?.Data ?? String.Empty),
                ParseEventLogHexData(collection.FirstOrDefault(w => w.FileName == MobilePaths.EventLogFile)?.Data ?? String.Empty),
                ParseFrameLogHexData(collection.Where(w => w.FileName.StartsWith(MobilePaths.DataLogFramesBase) && w.FileName.EndsWith(".txt")).Select(f => f.Data).ToArray()));
        }

        // READ ALARMS AND LOGS

        private void UpdateAlarmAdapter(List<AlarmInfoModel> result, IEnumerable<Alarm> alarms)
        {
            // Datalog alarms are used only when datalogs is present and valid. They are kept when
            // their timestamp is after AlarmHours and no later than EndOfYear, their event type is
            // neither 3 nor 6, and their ID is listed in AlarmsOS.
            if (datalogs?.IsValid == true)
            {
                var alarmsData = datalogs.Alarms.Where(a => a.TimeStamp > this.AlarmHours && a.TimeStamp <= EndOfYear)
                    .Where(w => w.EventType != 3 && w.EventType != 6 && CurrentCommissioningInfo.AlarmsOS.Any(a => a.Id == w.ID)).ToArray();

                // The first pass handles event types that are not active alarms. Each ID group is
                // fed in time order, with event type breaking ties. Event type 0 maps to Deactive
                // and any other type to Active.
                alarmsData.Where(a => !IsActiveAlarm((uint)a.EventType)).GroupBy(a => a.ID).ToList().ForEach(codeGroup =>
                    codeGroup
                        .OrderBy(alarm => alarm.TimeStamp)
                        .ThenBy(alarm => alarm.EventType)
                        .ToList().ForEach(alarm =>
                        {
                            // The name field is left empty. The description is the active-language
                            // text for the legacy alarm name, or empty when the ID has no legacy
                            // entry.
                            this.FindIfExistingOnListAndUpdateIt(result,
                                alarm.EventType == 0 ? AlarmStatus.Deactive : AlarmStatus.Active,
                                alarm.TimeStamp.ToLocalTime(),
                                alarm.ID.ToString(),
                                string.Empty,
                                this.LegacyAlarmsName.TryGetValue(alarm.ID.ToString(), out string value)
                                    ? this.ActiveLanguage?.GetValue(value)
                                    : string.Empty);
                        }));

                // The second pass handles active-alarm event types after the first pass, using the
                // AlarmsOS name and its translation instead of the legacy table.
                alarmsData.Where(a => IsActiveAlarm((uint)a.EventType)).GroupBy(a => a.ID).ToList().ForEach(codeGroup =>
                    codeGroup
                        .OrderBy(alarm => alarm.TimeStamp)
                        .ThenBy(alarm => alarm.EventType)
                        .ToList().ForEach(alarm =>
                        {
                            ParametersAlarmInfo parameter = CurrentCommissioningInfo.AlarmsOS.FirstOrDefault(a => a.Id == alarm.ID);
                            FindIfExistingOnListAndUpdateIt(result,
                                alarm.EventType == 0 ? AlarmStatus.Deactive : AlarmStatus.Active,
                                alarm.TimeStamp.ToLocalTime(),
                                alarm.ID.ToString(),
                                parameter?.Name ?? string.Empty,
                                parameter?.Name != null ? ActiveLanguage?.GetValue(parameter.Name) : string.Empty);
                        }));
            }

            // For each specific ISA section this pairs the parameter that supplies a name with the
            // parameter that supplies a code. A section without a master group or
            // id_parametro_nome gives an empty pair.
            if (alarms != null)
            {
                var associations = SpecificIsaSections.Select(i =>
                {
                    Pribero.Compiler.DataModel.ISAI_section_list section = i.File?.PublicVariables?.section_list;

                    MobileCompilerSection commissioningSection = section != null ? new MobileCompilerSection(section) : null;
                    Pribero.Compiler.Section<MasterGroup> master = commissioningSection != null ? commissioningSection.GetSection<MasterGroup>() : null;
                    if (master?.Data.id_parametro_nome == null)
                        return new ParamNameCode() { ParamCode = null, ParamName = null };

                    Pribero.Compiler.Section<ProfileGroup> profile = commissioningSection.GetSection<ProfileGroup>();

                    // A name matches when it is exactly equal, when its uppercase form up to and
                    // including the last underscore is equal, or when its uppercase form starts
                    // with the text. For example, "Alm_code_1" becomes "ALM_CODE_" after the
                    // trailing part is removed.
                    ParameterInfo paramName = CurrentCommissioningInfo.Parameters.FirstOrDefault(w =>
                        w.Name == profile.Data.parametro ||
                        w.Name.ToUpper().Remove(w.Name.LastIndexOf('_') + 1) == profile.Data.parametro ||
                        w.Name.ToUpper().StartsWith(profile.Data.parametro, StringComparison.Ordinal)
                    );

                    ParameterInfo paramCode = CurrentCommissioningInfo.Parameters.FirstOrDefault(w =>
                        w.Name == master.Data.cod_apparato ||
                        w.Name.ToUpper().Remove(w.Name.LastIndexOf('_') + 1) == master.Data.cod_apparato ||
                        w.Name.ToUpper().StartsWith(master.Data.cod_apparato, StringComparison.Ordinal)
                    );

                    return new ParamNameCode { ParamName = paramName, ParamCode = paramCode };
                }).ToList();

                // Alarms are grouped by code. The name falls back to the code itself, and the
                // description falls back to the first alarm's code description and then to an
                // empty string.
                alarms.GroupBy(a => a.Code.Value).ToList().ForEach(codeGroup =>
                {
                    // The matching pair is the first one whose code parameter's Value equals the
                    // group key. Empty pairs never match because their ParamCode is null.
                    ParamNameCode paramNameCode = associations.Find(pnc => pnc.ParamCode?.Value == codeGroup.Key);
                    string name = paramNameCode?.ParamName?.Name ?? codeGroup.Key;
                    string description = paramNameCode?.ParamName?.Description ?? codeGroup.First().Code.Description ?? string.Empty;

                    codeGroup
                        .OrderBy(a => a.TimeStamp.Value)
                        .ToList().ForEach(alarm =>
                        {
                            // The status is the alarm's INT value cast to AlarmStatus. The time is
                            // the DATE value and can be null.
                            FindIfExistingOnListAndUpdateIt(result,
                                (AlarmStatus)alarm.Status.ValueUnion.Value.INT,
                                alarm.TimeStamp.ValueUnion?.DATE,
                                codeGroup.Key,
                                name,
                                description);
                        });
                });
            }
        }

        // READ AND WRITE JSON

        private IList<FilteredParameterList> LoadDisplayedParametersLists()
        {
            // A missing file makes StreamReader throw. JSON that deserializes to null, such as the
            // literal null, gives an empty list instead.
            string path = PersonalPaths.MyParameters;
            using (StreamReader r = new StreamReader(path))
            {
                string json = r.ReadToEnd();
                IList<FilteredParameterList> cfgs = Newtonsoft.Json.JsonConvert.DeserializeObject<List<FilteredParameterList>>(json);
                cfgs = cfgs ?? new List<FilteredParameterList>();
                return cfgs;
            }
        }

        private void SaveDisplayedParametersLists(IList<FilteredParameterList> display)
        {
            // Overwrites the whole file with the serialized lists. The using declaration disposes
            // the writer, and so flushes it, when the method returns.
            string path = PersonalPaths.MyParameters;
            using StreamWriter writer = new StreamWriter(path);
            writer.Write(Newtonsoft.Json.JsonConvert.SerializeObject(display));
        }

        private async Task<ISAI_LogVarT[]> GetLogVar()
        {
            try
            {
                // Uses the first specific section. Any exception here, including when there is no
                // section, is swallowed, and the method returns null.
                Pribero.Compiler.DataModel.ISAI_section_list sectionList = SpecificIsaSections.First().File.PublicVariables.section_list;
                IStream stream = new FlashStream(sectionList, AvalonDevice, MobilePaths.LogVar, 25, 16);
                // The predicate accepts every entry. Progress is reported under the given task key
                // and cancelled through Token.Value.
                return await stream.Stream<ISAI_LogVarT>(value => true, IoC.Instance.Resolve<ITaskManager>().CreateProgressCompleteToken("Programming.ReadLogVar", Token.Value, "UI_READING_LOG_VARIABLES_TABLE"));
            }
            catch { }
            return null;
        }

        /// <summary>
        /// Builds the "Test" group of log variables, or returns null when no section exists,
        /// nothing can be read, or the resulting list is empty.
        /// </summary>
        public async Task<ParameterInfo> GetParameters()
        {
            var applicaOptionalSection = new ApplicaOptionalSection("Test");
            await applicaOptionalSection.GetSpecificSections(LoadingOperation, this);

            if (applicaOptionalSection.Sections.Count() > 0)
            {
                var sectionList = applicaOptionalSection.Sections.First().File.PublicVariables.section_list;
                var logVar = await GetLogVar();
                // A null cache selects the device-only path. When a cache exists it is used either
                // as is or through CacheComparison.
                LogVarTEntry[] cache = LoadListVarLog()?.ToArray();
                if (cache == null)
                {
                    if (logVar != null)
                    {
                        // Single-bit entries come first and the variable-log entries are appended
                        // after them.
                        var varLog = (from s in new SingleBitParameterData(new MobileCompilerSection(sectionList), logVar) select s).ToList();
                        var inst = new VarLogParameterData(new MobileCompilerSection(sectionList), logVar, AvalonDevice);
                        await inst.GetParameterDataAsync(LoadingOperation, this);
                        // The warnings gathered while reading the variable-log data are kept in
                        // the shared warnings field.
                        warnings = inst.CheckedWarnings;
                        varLog.AddRange(inst);
                        return new ParameterInfo()
                        {
                            GroupName = "Test",
                            VarLog = varLog.Select(p => new ParameterInfo(
                                p.Name,
                                p.Description,
                                p.Value,
                                p.DisplacementImplicit,
                                0,
                                0,
                                p.Units,
                                p.Decimals,
                                p.CommentLocKey,
                                null,
                                p.AlarmCode,
                                0,
                                p.Address,
                                Convert.ToInt64(p.Type),
                                0,
                                Convert.ToInt64(AccessType.ReadWrite),
                                0
                                )).ToList()
                        };
                    }

                    return null;
                }

                // When the device table could not be read, the cached entries are used with their
                // value set to 0. Otherwise CacheComparison works from the cache.
                var listCache = logVar == null ? cache.Select(log => new ParameterInfo(
                            log.Name,
                            log.Description,
                            0,
                            log.DisplacementImplicit,
                            0,
                            0,
                            log.Units,
                            log.Decimals,
                            log.CommentLocKey,
                            null,
                            log.AlarmCode,
                            0,
                            log.Address,
                            Convert.ToInt64(log.Type),
                            0,
                            Convert.ToInt64(AccessType.ReadWrite),
                            0
                )) : CacheComparison(cache);
                // Count() runs the projection once just to test for emptiness, and an empty result
                // gives null rather than an empty group.
                if (listCache.Count() == 0) return null;

                return new ParameterInfo()
                {
                    GroupName = "Test",
                    VarLog = listCache.ToList()
                };
            }
            return null;
        }

        public override IEnumerable<Targeting.LanguageInfo> OnLanguageRequested() => AvailableLanguages;
    }
}
