namespace ObvaVex.Commissioning.Mobile.UI.Views
{
    /// <summary>
    /// The connection page, opened from the side menu to change the device.
    /// </summary>
    public class ChangeDeviceView : ConnectionView
    {
    }
}
