// Stand-in for the application compiler's data model: the profile section of a compiled application.
namespace Pribero.Compiler.DataModel
{
    /// <summary>
    /// The profile section: the parameter that names the device's profile.
    /// </summary>
    public struct ISAI_PROFILE_GROUP
    {
        /// <summary>
        /// The name (or upper-case name prefix) of the parameter.
        /// </summary>
        public string parametro;
    }
}
