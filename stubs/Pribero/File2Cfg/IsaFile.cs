// Stand-in for the application compiler's file reader (Pribero.File2Cfg): a compiled application file.
namespace Pribero.File2Cfg
{
    /// <summary>
    /// A compiled application file.
    /// </summary>
    public class IsaFile
    {
        /// <summary>
        /// The variables the file makes public.
        /// </summary>
        public IsaPublicVariables PublicVariables { get; set; }
    }
}
