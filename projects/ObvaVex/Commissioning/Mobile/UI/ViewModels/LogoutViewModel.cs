using ObvaVex.Commissioning.Mobile.Resources;
using ObvaVex.Commissioning.Mobile.ViewModels.BaseClasses;
using ObvaVex.Components.Services;
using ObvaVex.Utils;

namespace ObvaVex.Commissioning.Mobile.UI.ViewModels
{
    /// <summary>
    /// Disconnects from the device once the user confirms; opened from the side menu, it then goes home.
    /// </summary>
    public class LogoutViewModel : BaseMobileNavigableViewModel
    {
        /// <summary>
        /// Class constructor.
        /// </summary>
        public LogoutViewModel()
        {
            PageTitle = ApplicaStrings.Disconnect;
        }

        /// <summary>
        /// Asks the user and goes home whatever the answer.
        /// </summary>
        public override void Initialize()
        {
            base.Initialize();
            TaskUtils.DoAction(() =>
            {
                Logout();
                MasterPageViewModel.HomeViewModelFactory()?.Appear();
            }, nameof(Initialize));
        }

        /// <summary>
        /// Asks the user and, on OK, closes the connection; a remote one also forgets its sign-in.
        /// It blocks until the user answers, so it is called off the user-interface thread.
        /// </summary>
        public DialogResult Logout()
        {
            var result = DialogService.ShowMessage(new DialogMessageSettings(ApplicaStrings.LogoutQuestion, ApplicaStrings.Disconnect, DialogMessageType.Question, DialogButton.OkCancel));
            if (result != DialogResult.OK)
                return result;
            if (MobileWorkspace.ConnectionType == ConnectionType.Remote)
                foreach (string key in new[] { "Token", RegistryKeys.GetProductKey("Tenant", "tenant"), RegistryKeys.GetProductKey("Tenant", "user"), RegistryKeys.GetProductKey("Tenant", "password") })
                    IoC.Instance.Resolve<IRegistryService>().TrySetValue(key, string.Empty);
            MobileWorkspace.Close(true).GetAwaiter().GetResult();
            return result;
        }
    }
}
