namespace ObvaVex.Services
{
    /// <summary>
    /// Lists the serial ports of the phone.
    /// </summary>
    public interface ISerialService
    {
        /// <summary>
        /// Gets the names of the available serial ports.
        /// </summary>
        /// <param name="exclude">Names to leave out, or null.</param>
        string[] GetAvailablePorts(string[] exclude = null);
    }
}
