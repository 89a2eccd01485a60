namespace ObvaVex.Targeting
{
    /// <summary>
    /// A unit of measure of device values.
    /// </summary>
    public class UnitOfMeasure
    {
        /// <summary>
        /// Class constructor.
        /// </summary>
        public UnitOfMeasure(string symbol)
        {
            Symbol = symbol;
        }

        /// <summary>
        /// Gets the symbol, such as "°C".
        /// </summary>
        public string Symbol { get; }
    }
}
