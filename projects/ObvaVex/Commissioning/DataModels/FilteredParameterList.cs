using System.Collections.Generic;

namespace ObvaVex.Commissioning.DataModels
{
    /// <summary>
    /// The parameters a filter file lists.
    /// </summary>
    public class FilteredParameterList
    {
        /// <summary>
        /// Gets or sets the filter file's name.
        /// </summary>
        public string FileName { get; set; }

        /// <summary>
        /// Gets or sets the parameters.
        /// </summary>
        public IList<FilterRow> Parameters { get; set; } = new List<FilterRow>();
    }
}
