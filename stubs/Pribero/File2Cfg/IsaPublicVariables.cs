// Stand-in for the application compiler's file reader (Pribero.File2Cfg): the public variables of a compiled file.
using Pribero.Compiler.DataModel;

namespace Pribero.File2Cfg
{
    /// <summary>
    /// The public variables of a compiled file, as their list of sections.
    /// </summary>
    public class IsaPublicVariables
    {
        /// <summary>
        /// The sections.
        /// </summary>
        public ISAI_section_list section_list;
    }
}
