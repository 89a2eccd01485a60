// Stand-in for the application compiler's file reader (Pribero.File2Cfg): a named part of a compiled application.
namespace Pribero.File2Cfg
{
    /// <summary>
    /// A named, optional part of a compiled application and the file it was compiled into.
    /// </summary>
    public class IsaSection
    {
        /// <summary>
        /// The part's name.
        /// </summary>
        public string Name { get; set; }

        /// <summary>
        /// The compiled file.
        /// </summary>
        public IsaFile File { get; set; }
    }
}
