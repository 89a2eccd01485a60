using System;

namespace ObvaVex.Commissioning.Mobile.NFC.Events
{
    /// <summary>
    /// Tells that the NFC reader read the header of a device's tag.
    /// </summary>
    public class NFCHeaderEventArg : EventArgs
    {
    }
}
