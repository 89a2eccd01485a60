using System;

namespace ObvaVex.Targeting
{
    /// <summary>
    /// What a device value is for, as flags.
    /// </summary>
    [Flags]
    public enum DeviceDataAttributes : uint
    {
        None = 0,
        Alarm = 1,
    }
}
