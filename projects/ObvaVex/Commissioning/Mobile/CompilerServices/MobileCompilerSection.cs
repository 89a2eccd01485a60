using System.Linq;
using Pribero.Compiler;
using Pribero.Compiler.DataModel;

namespace ObvaVex.Commissioning.Mobile.CompilerServices
{
    /// <summary>
    /// Reads the sections of a compiled application's section list.
    /// </summary>
    public class MobileCompilerSection
    {
        /// <summary>
        /// Class constructor.
        /// </summary>
        public MobileCompilerSection(ISAI_section_list sectionList)
        {
            SectionList = sectionList;
        }

        /// <summary>
        /// Gets the section list.
        /// </summary>
        public ISAI_section_list SectionList { get; }

        /// <summary>
        /// Gets the first section whose data is a <typeparamref name="T"/>, or null when there is none.
        /// </summary>
        public Section<T> GetSection<T>()
        {
            var data = SectionList.sections.OfType<T>().ToList();
            return data.Count > 0 ? new Section<T> { Data = data[0] } : null;
        }
    }
}
