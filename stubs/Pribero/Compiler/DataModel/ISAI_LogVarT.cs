// Stand-in for the application compiler's data model: one entry of the device's table of logged variables.
namespace Pribero.Compiler.DataModel
{
    /// <summary>
    /// A logged variable, as the device's log-variables table stores it.
    /// </summary>
    public struct ISAI_LogVarT
    {
        /// <summary>
        /// The variable's name.
        /// </summary>
        public string name;

        /// <summary>
        /// The variable's description.
        /// </summary>
        public string description;

        /// <summary>
        /// The variable's address in the device's memory.
        /// </summary>
        public uint address;

        /// <summary>
        /// The variable's type code (the numeric value of ObvaVex.Targeting.DataKind).
        /// </summary>
        public int type;

        /// <summary>
        /// The bit of the word at <see cref="address"/> for a single-bit variable; -1 for a whole value.
        /// </summary>
        public int bit;

        /// <summary>
        /// The number of decimals the raw value carries.
        /// </summary>
        public int decimals;

        /// <summary>
        /// The unit symbol.
        /// </summary>
        public string units;

        /// <summary>
        /// The key of the variable's comment in the language tables.
        /// </summary>
        public string comment;

        /// <summary>
        /// The alarm code the variable raises, 0 for none.
        /// </summary>
        public int alarm_code;

        /// <summary>
        /// The variable's position in a data-log frame.
        /// </summary>
        public int displacement;
    }
}
