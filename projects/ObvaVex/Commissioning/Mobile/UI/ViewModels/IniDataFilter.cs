/*
 * Describes one filter entry: its key, display name, custom and hidden flags, visualization type
 * and the data associations it groups.
 */
using System.Collections.Generic;

namespace ObvaVex.Commissioning.Mobile.UI.ViewModels
{
    public class IniDataFilter
    {
        public bool IsCustom { get; set; }
        public bool IsHidden { get; set; }
        public string FilterKey { get; set; }
        public string FilterName { get; set; }
        public VisualizationType VisualizationType { get; set; }
        public List<IniDataAssociation> DataAssociation { get; set; }
    }
}
