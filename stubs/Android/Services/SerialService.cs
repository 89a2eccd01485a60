// Stand-in for the phone's USB serial ports: on a phone they are the USB serial adapters plugged in; here,
// the simulated controller's port first, then the serial adapters this machine has (/dev/ttyUSB*, /dev/ttyACM*).
using System.IO;
using System.Linq;
using ObvaVex.Communication;
using ObvaVex.Services;

namespace ObvaVex.Commissioning.Mobile.Droid.Services
{
    /// <summary>
    /// Lists the USB serial ports.
    /// </summary>
    public class SerialService : ISerialService
    {
        /// <inheritdoc />
        public string[] GetAvailablePorts(string[] exclude = null)
        {
            var ports = Directory.GetFiles("/dev", "ttyUSB*").Concat(Directory.GetFiles("/dev", "ttyACM*")).OrderBy(p => p).Prepend(SimulatedController.SerialPort);
            return ports.Where(p => exclude == null || !exclude.Contains(p)).ToArray();
        }
    }
}
