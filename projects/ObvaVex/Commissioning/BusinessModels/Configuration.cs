using System.Collections.Generic;
using System.Linq;

namespace ObvaVex.Commissioning.BusinessModels
{
    /// <summary>
    /// A saved configuration on a workspace: each of its parameters that the workspace defines, its value
    /// the configuration's and its value read the workspace's, so that IsModified tells a difference.
    /// </summary>
    public class Configuration
    {
        /// <summary>
        /// Class constructor.
        /// </summary>
        public Configuration(ConfigurationData data, Workspace workspace)
        {
            Name = data.Name;
            Parameters = data.Parameters
                .Select(value => (value, definition: workspace.Parameters.FirstOrDefault(p => p.Name == value.Name)))
                .Where(pair => pair.definition != null)
                .Select(pair => new Parameter(pair.definition) { Value = pair.value.Value })
                .ToList();
        }

        /// <summary>
        /// Gets the name.
        /// </summary>
        public string Name { get; }

        /// <summary>
        /// Gets the parameters.
        /// </summary>
        public List<Parameter> Parameters { get; }
    }
}
