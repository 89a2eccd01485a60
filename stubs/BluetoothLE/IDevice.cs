// Stand-in for the Bluetooth LE plugin's device type (the plugin is not served by the package registry).
// The code only stores and passes a device on to the controller link, so the type carries no members yet.
namespace Plugin.BluetoothLE
{
    /// <summary>
    /// A Bluetooth LE device found by a scan; opaque to the code that holds it.
    /// </summary>
    public interface IDevice
    {
    }
}
