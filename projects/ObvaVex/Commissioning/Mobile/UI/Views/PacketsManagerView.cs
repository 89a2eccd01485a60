using ObvaVex.Commissioning.Mobile.UI.ViewModels;

namespace ObvaVex.Commissioning.Mobile.UI.Views
{
    /// <summary>
    /// The packages kept on the phone, each with the cloud's newer version if there is one; a tap downloads it.
    /// </summary>
    public class PacketsManagerView : ScreenView
    {
        /// <summary>
        /// Class constructor.
        /// </summary>
        public PacketsManagerView()
        {
            Show(OnTap<PacketsManagerViewModel, PacketsManagerViewModel.PacketAdapter>(List(nameof(PacketsManagerViewModel.Packets), null, nameof(PacketsManagerViewModel.PacketAdapter.Name), nameof(PacketsManagerViewModel.PacketAdapter.Update)), (packets, packet) => _ = packets.Update(packet)));
        }
    }
}
