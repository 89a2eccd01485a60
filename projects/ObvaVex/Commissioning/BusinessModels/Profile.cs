using System.Collections.Generic;
using System.Linq;

namespace ObvaVex.Commissioning.BusinessModels
{
    /// <summary>
    /// A named set of the workspace's parameters.
    /// </summary>
    public class Profile
    {
        /// <summary>
        /// Class constructor.
        /// </summary>
        public Profile(string name, IEnumerable<ProfileParameter> parameters)
        {
            Name = name;
            Parameters = parameters.ToList();
        }

        /// <summary>
        /// Gets the name.
        /// </summary>
        public string Name { get; }

        /// <summary>
        /// Gets the parameters.
        /// </summary>
        public IEnumerable<ProfileParameter> Parameters { get; }

        /// <summary>
        /// Finds a parameter by name.
        /// </summary>
        public bool TryGetParameter(string name, out ProfileParameter parameter)
        {
            parameter = Parameters.FirstOrDefault(p => p.Name == name);
            return parameter != null;
        }
    }
}
