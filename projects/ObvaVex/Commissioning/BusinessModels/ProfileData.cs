using System.Collections.Generic;

namespace ObvaVex.Commissioning.BusinessModels
{
    /// <summary>
    /// A profile as a workspace defines it: a named set of its parameters.
    /// </summary>
    public class ProfileData
    {
        /// <summary>
        /// Gets or sets the name.
        /// </summary>
        public string Name { get; set; }

        /// <summary>
        /// Gets or sets the parameters.
        /// </summary>
        public List<ProfileParameter> ProfileParameters { get; set; } = new List<ProfileParameter>();
    }
}
