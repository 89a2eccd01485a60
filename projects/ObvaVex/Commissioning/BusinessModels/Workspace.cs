using System.Collections.Generic;
using ObvaVex.Commissioning.DataModels;
using ObvaVex.Data.DataModels;
using ObvaVex.Targeting;

namespace ObvaVex.Commissioning.BusinessModels
{
    /// <summary>
    /// The data of a workspace: its project, parameters, profiles, alarms and texts.
    /// </summary>
    public class Workspace
    {
        /// <summary>
        /// Gets or sets the project the workspace comes from, with its version.
        /// </summary>
        public CloudProjectInfo Info { get; set; } = new CloudProjectInfo();

        /// <summary>
        /// Gets or sets the parameters.
        /// </summary>
        public List<ParameterData> Parameters { get; set; } = new List<ParameterData>();

        /// <summary>
        /// Gets or sets the profiles.
        /// </summary>
        public List<ProfileData> Profiles { get; set; } = new List<ProfileData>();

        /// <summary>
        /// Gets or sets the alarms the device defines: code (Value), name and description.
        /// </summary>
        public List<Variable> Alarms { get; set; } = new List<Variable>();

        /// <summary>
        /// Gets or sets the texts, by language.
        /// </summary>
        public InternationalizationData Labels { get; set; } = new InternationalizationData { Languages = new LanguageData[0] };
    }
}
