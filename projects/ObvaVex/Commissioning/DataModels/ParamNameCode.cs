using ObvaVex.Targeting;

namespace ObvaVex.Commissioning.DataModels
{
    /// <summary>
    /// The parameters holding a device's name and code, as a compiled application section names them.
    /// </summary>
    public class ParamNameCode
    {
        /// <summary>
        /// Gets or sets the parameter holding the name, or null.
        /// </summary>
        public ParameterInfo ParamName { get; set; }

        /// <summary>
        /// Gets or sets the parameter holding the code, or null.
        /// </summary>
        public ParameterInfo ParamCode { get; set; }
    }
}
