/*
 * Holds one log's name and description together with string-to-string maps for variables, labels,
 * colors, minimums, maximums, auto-sampling and area settings. Each map starts empty, so entries
 * can be added at once without creating the dictionary first.
 */
using System.Collections.Generic;

namespace ObvaVex.Commissioning.Mobile.UI.ViewModels
{
    public class IniDataAssociation
    {
        public string LogName { get; set; }
        public string Description { get; set; }
        /// <summary>
        /// The initializers only set a starting value: each setter can still replace a map with
        /// another instance or with null.
        /// </summary>
        public Dictionary<string, string> Vars { get; set; } = new Dictionary<string, string>();
        public Dictionary<string, string> Labels { get; set; } = new Dictionary<string, string>();
        public Dictionary<string, string> Colors { get; set; } = new Dictionary<string, string>();
        public Dictionary<string, string> Mins { get; set; } = new Dictionary<string, string>();
        public Dictionary<string, string> Maxs { get; set; } = new Dictionary<string, string>();
        public Dictionary<string, string> AutoSample { get; set; } = new Dictionary<string, string>();
        public Dictionary<string, string> AreasRefs { get; set; } = new Dictionary<string, string>();
        public Dictionary<string, string> AreasMaxs { get; set; } = new Dictionary<string, string>();
        public Dictionary<string, string> AreasMins { get; set; } = new Dictionary<string, string>();
        public Dictionary<string, string> AreasColors { get; set; } = new Dictionary<string, string>();
    }
}
