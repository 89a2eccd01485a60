namespace ObvaVex.Targeting.DataLogs
{
    /// <summary>
    /// A variable of the device's log-variables table, as kept in the phone's cache.
    /// </summary>
    public class LogVarTEntry
    {
        /// <summary>
        /// Gets or sets the name.
        /// </summary>
        public string Name { get; set; }

        /// <summary>
        /// Gets or sets the description.
        /// </summary>
        public string Description { get; set; }

        /// <summary>
        /// Gets or sets the variable's position in a data-log frame.
        /// </summary>
        public int DisplacementImplicit { get; set; }

        /// <summary>
        /// Gets or sets the unit symbol.
        /// </summary>
        public string Units { get; set; }

        /// <summary>
        /// Gets or sets the number of decimals the raw value carries.
        /// </summary>
        public int Decimals { get; set; }

        /// <summary>
        /// Gets or sets the key of the variable's comment in the language tables.
        /// </summary>
        public string CommentLocKey { get; set; }

        /// <summary>
        /// Gets or sets the alarm code the variable raises, 0 for none.
        /// </summary>
        public int AlarmCode { get; set; }

        /// <summary>
        /// Gets or sets the address in the device's memory.
        /// </summary>
        public uint Address { get; set; }

        /// <summary>
        /// Gets or sets the type, a <see cref="DataKind"/>.
        /// </summary>
        public DataKind Type { get; set; }
    }
}
