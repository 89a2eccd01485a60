using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Windows.Input;
using ObvaVex.Commissioning.Mobile.Resources;
using ObvaVex.Commissioning.Mobile.Services;
using ObvaVex.Commissioning.Mobile.ViewModels.BaseClasses;
using ObvaVex.Targeting;
using ObvaVex.Utils;

namespace ObvaVex.Commissioning.Mobile.UI.ViewModels
{
    /// <summary>
    /// The device's data logs: each preset shows chosen log variables as chart series, or the log entries
    /// as a list grouped by time. The presets come from the device's package, data.ini: a section a preset, named by
    /// its key; without it every data-log variable is a series and every entry is listed.
    /// </summary>
    public class LogManagementViewModel : BaseMobileNavigableViewModel
    {
        #region Attributes

        private bool isFirstLoad = true;
        private bool isFullScreenOut = true;
        private bool isFullscreen;
        private IniDataFilter selectedPreset;
        private List<LogsForTimestamp> logs = new List<LogsForTimestamp>();

        #endregion
        #region Constructors

        /// <summary>
        /// Class constructor.
        /// </summary>
        public LogManagementViewModel()
        {
            PageTitle = ApplicaStrings.LogFeatureUnitData;
        }

        #endregion
        #region Properties

        /// <summary>
        /// Gets or sets the keys of the presets shown; null shows every preset that is not hidden.
        /// </summary>
        public string[] PresetFilter { get; set; }

        /// <summary>
        /// Gets or sets whether the data has not been loaded yet.
        /// </summary>
        public bool IsFirstLoad { get => isFirstLoad; set => SetProperty(ref isFirstLoad, value); }

        /// <summary>
        /// Gets or sets whether the screen can leave full screen.
        /// </summary>
        public bool IsFullScreenOut { get => isFullScreenOut; set => SetProperty(ref isFullScreenOut, value); }

        /// <summary>
        /// Gets whether the screen is shown full screen.
        /// </summary>
        public bool IsFullscreen { get => isFullscreen; private set => SetProperty(ref isFullscreen, value); }

        /// <summary>
        /// Gets or sets the command that leaves full screen.
        /// </summary>
        public ICommand CmdExecuteFullscreenOut { get; set; }

        /// <summary>
        /// Gets the presets.
        /// </summary>
        public List<IniDataFilter> Presets { get; private set; } = new List<IniDataFilter>();

        /// <summary>
        /// Gets or sets the preset shown.
        /// </summary>
        public IniDataFilter SelectedPreset
        {
            get => selectedPreset;
            set
            {
                if (SetProperty(ref selectedPreset, value))
                    ShowPreset();
            }
        }

        /// <summary>
        /// Gets the chart series of the preset shown.
        /// </summary>
        public List<SerieViewModel> Series { get; private set; } = new List<SerieViewModel>();

        /// <summary>
        /// Gets the log entries of the preset shown, grouped by time.
        /// </summary>
        public List<TimestampGroupViewModel> TimestampGroups { get; private set; } = new List<TimestampGroupViewModel>();

        #endregion
        #region Methods

        /// <summary>
        /// Shows the screen full screen, as the root.
        /// </summary>
        public void ExecuteFullscreen()
        {
            IsFullscreen = true;
            ShowInChildPage = false;
            Appear();
        }

        /// <summary>
        /// Loads the data in the background when the screen first shows, unless it is loaded already.
        /// </summary>
        public override void Initialize()
        {
            base.Initialize();
            if (IsFirstLoad)
                _ = TaskUtils.DoAction(() => InitializeData(null), nameof(InitializeData));
        }

        /// <summary>
        /// Reads the device's logs and the presets, and shows the first preset.
        /// </summary>
        public void InitializeData(object parameter)
        {
            logs = MobileWorkspace.ReadDeviceLogsAsync(null).GetAwaiter().GetResult() is var deviceLogs && deviceLogs != null
                ? MobileWorkspace.GroupLogs(deviceLogs).ToList() : new List<LogsForTimestamp>();
            string presetsPath = PathUtils.Combine(MobileWorkspace.Paths?.RootFolder ?? string.Empty, Constants.DATA_INI_FILE_NAME);
            var ini = new INIFile(File.Exists(presetsPath) ? presetsPath : null);
            Presets = ini.GetSections().Select(s => new IniDataFilter
            {
                FilterKey = s.Key,
                FilterName = ini.GetField(s.Key, nameof(IniDataFilter.FilterName), s.Key),
                IsHidden = ini.GetField(s.Key, nameof(IniDataFilter.IsHidden), false),
                VisualizationType = ini.GetField(s.Key, nameof(IniDataFilter.VisualizationType), VisualizationType.Chart),
                DataAssociation = new List<IniDataAssociation> { ToAssociation(ini, s) },
            }).Where(p => PresetFilter == null ? !p.IsHidden : PresetFilter.Contains(p.FilterKey)).ToList();
            OnPropertyChanged(nameof(Presets));
            selectedPreset = Presets.FirstOrDefault();
            OnPropertyChanged(nameof(SelectedPreset));
            ShowPreset();
            IsFirstLoad = false;
        }

        /// <summary>
        /// Leaves full screen for the home screen.
        /// </summary>
        public void FullscreenOutBack()
        {
            IsFullscreen = false;
            MasterPageViewModel.HomeViewModelFactory()?.Appear();
        }

        /// <summary>
        /// Gets the association of a preset's section: its LogName and Description, and each "Map.key=value" field
        /// as an entry of the association's map named Map (Vars.T1=0 names the variable of the series T1).
        /// </summary>
        private static IniDataAssociation ToAssociation(INIFile ini, IGrouping<string, KeyValuePair<string, string>> section)
        {
            var association = new IniDataAssociation { LogName = ini.GetField<string>(section.Key, nameof(IniDataAssociation.LogName), null), Description = ini.GetField<string>(section.Key, nameof(IniDataAssociation.Description), null) };
            foreach (var field in section.Where(f => f.Key.Contains('.')))
                (typeof(IniDataAssociation).GetProperty(field.Key.Split('.')[0])?.GetValue(association) as Dictionary<string, string>)?.Add(field.Key.Split('.')[1], field.Value);
            return association;
        }

        /// <summary>
        /// Fills the series and the list of the preset shown.
        /// </summary>
        private void ShowPreset()
        {
            var associations = SelectedPreset?.DataAssociation ?? new List<IniDataAssociation>();
            var dataLogs = logs.SelectMany(g => g.AssociatedLogs.Where(l => l.LogType == LogItem.DataLog).Select(l => (g.Timestamp, l))).ToList();
            var series = associations.SelectMany(a => a.Vars.Select(v => (key: v.Key, variable: v.Value, association: a))).ToList();
            if (SelectedPreset == null)
                series = dataLogs.Select(d => d.l.LogName).Distinct().Select(name => (name, name, new IniDataAssociation())).ToList();

            Series = SelectedPreset?.VisualizationType == VisualizationType.List ? new List<SerieViewModel>() : series.Select(s => new SerieViewModel
            {
                Name = s.key,
                Label = s.association.Labels.TryGetValue(s.key, out var label) ? label : s.variable,
                Color = s.association.Colors.TryGetValue(s.key, out var color) ? color : null,
                Min = s.association.Mins.TryGetValue(s.key, out var min) && double.TryParse(min, NumberStyles.Float, CultureInfo.InvariantCulture, out var low) ? low : null,
                Max = s.association.Maxs.TryGetValue(s.key, out var max) && double.TryParse(max, NumberStyles.Float, CultureInfo.InvariantCulture, out var high) ? high : null,
                Source = dataLogs.Where(d => d.l.LogName == s.variable).Select(d => (BaseDataPresentationItem)new WatchValuePresentationItem(d.Timestamp,
                    new ValueUnion { INT = int.Parse(d.l.Value, CultureInfo.InvariantCulture) }, DataKind.DINT, null, null)).ToList(),
            }).ToList();

            var listed = series.Select(s => s.variable).ToList();
            TimestampGroups = SelectedPreset?.VisualizationType == VisualizationType.Chart ? new List<TimestampGroupViewModel>() : logs
                .Select(g => new TimestampGroup { Timestamp = g.Timestamp, LogDescription = associations.FirstOrDefault()?.Description, AssociatedLogs = g.AssociatedLogs.Where(l => SelectedPreset == null || l.LogType == LogItem.DataLog && listed.Contains(l.LogName)).ToList() })
                .Where(g => g.AssociatedLogs.Any()).Select(g => new TimestampGroupViewModel(g)).ToList();
            OnPropertyChanged(nameof(Series));
            OnPropertyChanged(nameof(TimestampGroups));
        }

        #endregion
    }
}
