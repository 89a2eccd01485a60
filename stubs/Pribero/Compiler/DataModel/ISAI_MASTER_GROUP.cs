// Stand-in for the application compiler's data model: the master section of a compiled application.
namespace Pribero.Compiler.DataModel
{
    /// <summary>
    /// The master section: the names of the parameters that identify the device.
    /// </summary>
    public struct ISAI_MASTER_GROUP
    {
        /// <summary>
        /// The name of the parameter holding the device's name, or null when it has none.
        /// </summary>
        public string id_parametro_nome;

        /// <summary>
        /// The name (or upper-case name prefix) of the parameter holding the device's code.
        /// </summary>
        public string cod_apparato;
    }
}
