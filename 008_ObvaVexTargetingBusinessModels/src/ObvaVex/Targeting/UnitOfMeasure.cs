namespace ObvaVex.Targeting
{
    /// <summary>
    /// A unit of measure of a device value.
    /// </summary>
    public class UnitOfMeasure
    {
        /// <summary>
        /// Gets or sets the symbol shown after a value ("°C", "bar", ...).
        /// </summary>
        public string Symbol { get; set; }
    }
}
