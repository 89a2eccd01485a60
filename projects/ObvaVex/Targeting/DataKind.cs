namespace ObvaVex.Targeting
{
    /// <summary>
    /// The data type of a device value.
    /// </summary>
    public enum DataKind
    {
        BOOL,
        INT,
        DINT,
        FLOAT,
        String,
        /// <summary>
        /// Another spelling of <see cref="BOOL"/>.
        /// </summary>
        DATA_KIND_BOOL = BOOL,
    }

    /// <summary>
    /// Extension methods of <see cref="DataKind"/>.
    /// </summary>
    public static class DataKindExtensions
    {
        /// <summary>
        /// Determines whether two kinds are the same, whatever their spelling.
        /// </summary>
        public static bool MatchWith(this DataKind kind, DataKind other) => kind == other;
    }
}
