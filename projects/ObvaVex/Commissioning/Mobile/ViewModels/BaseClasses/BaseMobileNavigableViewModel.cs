using ObvaVex.Commissioning.Mobile.NFC;
using ObvaVex.Commissioning.Mobile.Services;
using ObvaVex.Commissioning.ViewModels;
using ObvaVex.Mobile.ViewModels.BaseClasses;

namespace ObvaVex.Commissioning.Mobile.ViewModels.BaseClasses
{
    /// <summary>
    /// Base class of the app's screens: a navigable view model with the workspace and the NFC reader.
    /// </summary>
    public abstract class BaseMobileNavigableViewModel : BaseNavigableViewModel
    {
        private MobileWorkspace mobileWorkspace;

        /// <summary>
        /// Gets the workspace of the program, resolved when first used.
        /// </summary>
        public MobileWorkspace MobileWorkspace => mobileWorkspace ?? (mobileWorkspace = IoC.Instance.Resolve<WorkspaceDesignerViewModel>() as MobileWorkspace);

        /// <summary>
        /// Gets the relay of the phone's NFC reader.
        /// </summary>
        protected NFCManager NFCManager => NFCManager.Instance;
    }
}
