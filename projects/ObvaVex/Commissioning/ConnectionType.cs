namespace ObvaVex.Commissioning
{
    /// <summary>
    /// The link through which the app reaches the device.
    /// </summary>
    public enum ConnectionType
    {
        /// <summary>No device is connected.</summary>
        None,
        /// <summary>A USB cable.</summary>
        Usb,
        /// <summary>Bluetooth LE.</summary>
        Bluetooth,
        /// <summary>A serial port.</summary>
        Serial,
        /// <summary>The device's web server, over Wi-Fi.</summary>
        Http,
        /// <summary>Modbus over TCP, over Wi-Fi.</summary>
        Modbus,
        /// <summary>The cloud, for a device of a remote plant.</summary>
        Remote,
        /// <summary>The same as <see cref="Remote"/>.</summary>
        REMOTE = Remote,
        /// <summary>The same as <see cref="Usb"/>.</summary>
        Cabled = Usb,
    }
}
