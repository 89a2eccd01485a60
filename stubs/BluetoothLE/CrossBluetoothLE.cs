// Stand-in for the Bluetooth LE plugin's entry point (the plugin is not served by the package registry).
// The code only names it in an alias; there is no Bluetooth adapter here, so it offers nothing yet.
namespace Plugin.BluetoothLE
{
    /// <summary>
    /// Entry point of the Bluetooth LE plugin.
    /// </summary>
    public static class CrossBluetoothLE
    {
    }
}
