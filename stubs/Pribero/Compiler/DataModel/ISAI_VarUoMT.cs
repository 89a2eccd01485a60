// Stand-in for the application compiler's data model: the unit of measure of a variable.
namespace Pribero.Compiler.DataModel
{
    /// <summary>
    /// The unit of measure of a variable, as the compiled application stores it.
    /// </summary>
    public struct ISAI_VarUoMT
    {
        /// <summary>
        /// The unit's code.
        /// </summary>
        public int uom;

        /// <summary>
        /// The number of decimals the raw value carries.
        /// </summary>
        public int decimals;
    }
}
