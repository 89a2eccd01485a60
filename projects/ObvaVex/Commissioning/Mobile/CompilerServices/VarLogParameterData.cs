using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using ObvaVex.Commissioning.ViewModels;
using ObvaVex.Components.Services;
using ObvaVex.Targeting;
using Pribero.Compiler.DataModel;

namespace ObvaVex.Commissioning.Mobile.CompilerServices
{
    /// <summary>
    /// The whole-value variables of a log-variables table, with their values read from the device.
    /// </summary>
    public class VarLogParameterData : List<LogVarParameter>
    {
        #region Attributes

        private readonly MobileCompilerSection section;
        private readonly ISAI_LogVarT[] logVars;
        private readonly AvalonDevice device;

        #endregion
        #region Constructors

        /// <summary>
        /// Class constructor.
        /// </summary>
        /// <param name="section">The compiled application the table belongs to.</param>
        /// <param name="logVars">The log-variables table.</param>
        /// <param name="device">The device to read the values from.</param>
        public VarLogParameterData(MobileCompilerSection section, ISAI_LogVarT[] logVars, AvalonDevice device)
        {
            this.section = section;
            this.logVars = logVars;
            this.device = device;
            AddRange(logVars.Where(v => v.bit < 0).Select(v => new LogVarParameter(v)));
        }

        #endregion
        #region Properties

        /// <summary>
        /// Gets the names of the variables whose values could not be read.
        /// </summary>
        public IList<string> CheckedWarnings { get; } = new List<string>();

        #endregion
        #region Methods

        /// <summary>
        /// Reads the variables' values from the device, noting those it does not give in
        /// <see cref="CheckedWarnings"/>, and keeps the whole table as the workspace's cache for the device.
        /// </summary>
        public Task GetParameterDataAsync(LoadingOperation operation, WorkspaceDesignerViewModel workspace)
        {
            foreach (LogVarParameter variable in this)
            {
                if (device.TryGetParameterValue(workspace.CurrentCommissioningInfo.Communication, variable.Address, 0, out object value))
                    variable.Value = value;
                else
                    CheckedWarnings.Add(variable.Name);
            }
            workspace.SaveListVarLog(new SingleBitParameterData(section, logVars).Concat(this));
            return Task.CompletedTask;
        }

        #endregion
    }
}
