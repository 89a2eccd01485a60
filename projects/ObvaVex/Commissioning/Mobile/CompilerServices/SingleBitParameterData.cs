using System.Collections.Generic;
using System.Linq;
using ObvaVex.Targeting;
using Pribero.Compiler.DataModel;

namespace ObvaVex.Commissioning.Mobile.CompilerServices
{
    /// <summary>
    /// The single-bit variables of a log-variables table: each is a BOOL, one bit of a device word.
    /// </summary>
    public class SingleBitParameterData : List<LogVarParameter>
    {
        /// <summary>
        /// Class constructor.
        /// </summary>
        /// <param name="section">The compiled application the table belongs to.</param>
        /// <param name="logVars">The log-variables table.</param>
        public SingleBitParameterData(MobileCompilerSection section, IEnumerable<ISAI_LogVarT> logVars)
        {
            AddRange(logVars.Where(v => v.bit >= 0).Select(v => new LogVarParameter(v) { Type = DataKind.BOOL }));
        }
    }
}
