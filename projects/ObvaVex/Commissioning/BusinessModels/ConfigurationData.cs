using System.Collections.Generic;

namespace ObvaVex.Commissioning.BusinessModels
{
    /// <summary>
    /// A saved configuration: a name and the values of parameters, by parameter name.
    /// </summary>
    public class ConfigurationData
    {
        /// <summary>
        /// Gets or sets the name.
        /// </summary>
        public string Name { get; set; }

        /// <summary>
        /// Gets or sets the parameters' values: Name and Value.
        /// </summary>
        public List<Variable> Parameters { get; set; } = new List<Variable>();
    }
}
