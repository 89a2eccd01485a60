using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using ObvaVex.Commissioning.BusinessModels;
using ObvaVex.Components.Entities;
using ObvaVex.Targeting;

namespace ObvaVex.Commissioning.ViewModels
{
    /// <summary>
    /// The workspace of the connected device: its active profile of parameters, its active alarms and its
    /// alarm log.
    /// </summary>
    public abstract partial class WorkspaceDesignerViewModel : NotificableEntity
    {
        #region Attributes

        /// <summary>
        /// The alarms that are on.
        /// </summary>
        protected readonly List<Alarm> activeAlarms = new List<Alarm>();

        /// <summary>
        /// The alarm log, in the order the events happened.
        /// </summary>
        protected readonly List<Alarm> alarmsHistory = new List<Alarm>();

        private Profile activeProfile = WorkspaceManagerViewModel.NoProfile;

        #endregion
        #region Properties

        /// <summary>
        /// Gets or sets the profile whose parameters are shown.
        /// </summary>
        public Profile ActiveProfile
        {
            get => activeProfile;
            protected set => SetProperty(ref activeProfile, value);
        }

        #endregion
        #region Methods

        /// <summary>
        /// Gets the alarms that are on.
        /// </summary>
        public virtual IEnumerable<Alarm> GetActiveAlarms() => activeAlarms.ToList();

        /// <summary>
        /// Gets the alarm log.
        /// </summary>
        public virtual IEnumerable<Alarm> GetAlarmsHistory() => alarmsHistory.ToList();

        /// <summary>
        /// Resets every alarm that is on.
        /// </summary>
        public virtual void ResetAlarms()
        {
            foreach (var alarm in activeAlarms.ToList())
                Reset(alarm);
        }

        /// <summary>
        /// Resets the alarm with a code, if it is on.
        /// </summary>
        public virtual void ResetAlarm(int code)
        {
            var alarm = activeAlarms.FirstOrDefault(a => a.Code.Value == code.ToString(CultureInfo.InvariantCulture));
            if (alarm != null)
                Reset(alarm);
        }

        /// <summary>
        /// Clears the alarm log.
        /// </summary>
        public virtual void WipeHistory() => alarmsHistory.Clear();

        /// <summary>
        /// Gets the languages the workspace's texts can be shown in.
        /// </summary>
        public virtual IEnumerable<LanguageInfo> OnLanguageRequested() => Enumerable.Empty<LanguageInfo>();

        /// <summary>
        /// Turns an alarm off and logs the event.
        /// </summary>
        private void Reset(Alarm alarm)
        {
            activeAlarms.Remove(alarm);
            var now = DateTime.Now;
            alarmsHistory.Add(new Alarm
            {
                Code = alarm.Code,
                TimeStamp = new Variable { Value = now.ToString(LogTimeFormat, CultureInfo.InvariantCulture), ValueUnion = new ValueUnion { DATE = now } },
                Status = new Variable { Value = AlarmStatus.Deactive.ToString(), ValueUnion = new ValueUnion { INT = (int)AlarmStatus.Deactive } },
            });
        }

        #endregion
    }
}
