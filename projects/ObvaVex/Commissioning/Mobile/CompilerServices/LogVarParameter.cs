using ObvaVex.Targeting;
using ObvaVex.Targeting.DataLogs;
using Pribero.Compiler.DataModel;

namespace ObvaVex.Commissioning.Mobile.CompilerServices
{
    /// <summary>
    /// A variable of the device's log-variables table with its value.
    /// </summary>
    public class LogVarParameter : LogVarTEntry
    {
        /// <summary>
        /// Class constructor.
        /// </summary>
        public LogVarParameter(ISAI_LogVarT logVar)
        {
            Name = logVar.name;
            Description = logVar.description;
            DisplacementImplicit = logVar.displacement;
            Units = logVar.units;
            Decimals = logVar.decimals;
            CommentLocKey = logVar.comment;
            AlarmCode = logVar.alarm_code;
            Address = logVar.address;
            Type = (DataKind)logVar.type;
        }

        /// <summary>
        /// Gets or sets the value: the raw value read, or 0 when none was.
        /// </summary>
        public object Value { get; set; } = 0;
    }
}
