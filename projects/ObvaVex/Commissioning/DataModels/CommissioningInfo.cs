using System.Collections.Generic;
using System.Linq;
using ObvaVex.Communication;
using ObvaVex.Targeting;

namespace ObvaVex.Commissioning.DataModels
{
    /// <summary>
    /// What the device's compiled application declares: its parameters, its alarms and how it is reached.
    /// </summary>
    public class CommissioningInfo
    {
        /// <summary>
        /// Gets or sets the parameters.
        /// </summary>
        public IEnumerable<ParameterInfo> Parameters { get; set; } = new List<ParameterInfo>();

        /// <summary>
        /// Gets or sets the alarms.
        /// </summary>
        public ParametersAlarmInfo[] AlarmsOS { get; set; } = new ParametersAlarmInfo[0];

        /// <summary>
        /// Gets or sets how the application is reached.
        /// </summary>
        public ICommMaster Communication { get; set; }

        /// <summary>
        /// Gets the parameter of a name, or null.
        /// </summary>
        public ParameterInfo GetParameterCommissioning(string name) => Parameters.FirstOrDefault(p => p.Name == name);
    }
}
