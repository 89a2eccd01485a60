// Stand-in for the application compiler's data model: the list of sections of a compiled application.
using System.Collections.Generic;

namespace Pribero.Compiler.DataModel
{
    /// <summary>
    /// The sections of a compiled application: each entry is the data of one section (an ISAI_MASTER_GROUP, an
    /// ISAI_PROFILE_GROUP, ...).
    /// </summary>
    public class ISAI_section_list
    {
        /// <summary>
        /// The sections' data, in the order they were compiled.
        /// </summary>
        public List<object> sections = new List<object>();
    }
}
