using System;
using ObvaVex.Commissioning.Mobile.NFC.Events;

namespace ObvaVex.Commissioning.Mobile.NFC
{
    /// <summary>
    /// Relays what the phone's NFC reader reads to the screens: one instance for the whole program.
    /// </summary>
    public class NFCManager
    {
        /// <summary>
        /// Gets the instance of the program.
        /// </summary>
        public static NFCManager Instance { get; } = new NFCManager();

        private NFCManager()
        {
        }

        /// <summary>
        /// Raised when a tag of a project other than the open one is read.
        /// </summary>
        public event EventHandler<NFCHeaderEventArg> ProjectChanged;

        /// <summary>
        /// Called by the NFC reader when it reads a tag of a project other than the open one.
        /// </summary>
        public void OnProjectChanged(NFCHeaderEventArg header)
        {
            ProjectChanged?.Invoke(this, header);
        }
    }
}
