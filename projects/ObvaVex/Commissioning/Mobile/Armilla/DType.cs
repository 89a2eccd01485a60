namespace ObvaVex.Commissioning.Mobile.Armilla
{
    /// <summary>
    /// The data type of a metric.
    /// </summary>
    public enum DType
    {
        /// <summary>A bit.</summary>
        BOOL,
        /// <summary>A 16-bit integer.</summary>
        INT,
        /// <summary>A 32-bit integer.</summary>
        DINT,
        /// <summary>A floating-point number.</summary>
        REAL,
    }
}
