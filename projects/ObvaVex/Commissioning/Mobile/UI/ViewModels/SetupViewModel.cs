using System.Linq;
using System.Windows.Input;
using ObvaVex.Commissioning.Mobile.ViewModels.BaseClasses;
using ObvaVex.Components.Commands;
using ObvaVex.Components.Services;

namespace ObvaVex.Commissioning.Mobile.UI.ViewModels
{
    /// <summary>
    /// The first setup screen, shown until the user accepts the current disclaimer: the app's disclaimer and its
    /// accept command, which stores the version accepted and opens home.
    /// </summary>
    public class SetupViewModel : BaseMobileNavigableViewModel
    {
        /// <summary>
        /// The registry key of the disclaimer version the user accepted.
        /// </summary>
        public const string EulaVersionKey = "EulaVersion";

        /// <summary>
        /// Class constructor.
        /// </summary>
        public SetupViewModel()
        {
            var disclaimer = ApplicationConstants.AdditionalInfos.FirstOrDefault();
            PageTitle = disclaimer.Title?.Invoke();
            Text = disclaimer.Description?.Invoke();
            Accept = new DelegateCommand(() =>
            {
                IoC.Instance.Resolve<IRegistryService>().TrySetValue(EulaVersionKey, Constants.CURRENT_EULA_VERSION);
                MasterPageViewModel.HomeViewModelFactory()?.Appear();
            });
        }

        /// <summary>
        /// Gets whether the user still has to accept the current disclaimer.
        /// </summary>
        public static bool IsNeeded
        {
            get
            {
                IoC.Instance.Resolve<IRegistryService>().TryGetValue(EulaVersionKey, out int accepted, 0);
                return ApplicationConstants.ShowFirstSetup && accepted < Constants.CURRENT_EULA_VERSION;
            }
        }

        /// <summary>
        /// Gets the disclaimer's text.
        /// </summary>
        public string Text { get; }

        /// <summary>
        /// Gets the command that accepts the disclaimer.
        /// </summary>
        public ICommand Accept { get; }
    }
}
