namespace ObvaVex.Commissioning.Mobile.UI.ViewModels
{
    /// <summary>
    /// The connection screen opened while connected: it offers the devices to switch to.
    /// </summary>
    public class ChangeDeviceViewModel : ConnectionViewModel
    {
        /// <inheritdoc />
        protected override bool IsChanging => true;
    }
}
