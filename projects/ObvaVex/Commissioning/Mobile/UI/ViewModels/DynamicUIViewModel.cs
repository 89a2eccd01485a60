using ObvaVex.Commissioning.Mobile.Resources;
using ObvaVex.Commissioning.Mobile.ViewModels.BaseClasses;

namespace ObvaVex.Commissioning.Mobile.UI.ViewModels
{
    /// <summary>
    /// The device's web displays, served by the local web server from the package's web folder.
    /// </summary>
    public class DynamicUIViewModel : WebContentViewModel
    {
        /// <summary>
        /// Class constructor.
        /// </summary>
        public DynamicUIViewModel()
        {
            PageTitle = ApplicaStrings.ConfigurationWizard;
            SetRootFolder(MobileWorkspace.Paths?.WebFolder);
        }

        /// <summary>
        /// Shows the displays, starting the local web server.
        /// </summary>
        public override void Initialize()
        {
            base.Initialize();
            LocalServersManager.Start();
        }
    }
}
