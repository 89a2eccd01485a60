using System;
using System.Collections.Generic;

namespace ObvaVex.Commissioning.Mobile
{
    /// <summary>
    /// What makes one app of the family: its name, cloud accounts, features and images, set by the app at
    /// its start.
    /// </summary>
    public static class ApplicationConstants
    {
        #region App

        /// <summary>Gets or sets the app's name.</summary>
        public static string AppName { get; set; }

        /// <summary>Gets or sets the logo shown on the info screen.</summary>
        public static string InfoPageLogo { get; set; }

        /// <summary>Gets or sets whether the first setup is shown.</summary>
        public static bool ShowFirstSetup { get; set; }

        /// <summary>
        /// Gets the entries added to the info screen: a title, a text and the actions of its menu.
        /// </summary>
        public static List<(Func<string> Title, Func<string> Description, List<(Func<string> MenuItem, Action<object> Action)?> menuActions)> AdditionalInfos { get; }
            = new List<(Func<string> Title, Func<string> Description, List<(Func<string> MenuItem, Action<object> Action)?> menuActions)>();

        #endregion
        #region Cloud

        /// <summary>Gets or sets the app's name on the content manager.</summary>
        public static string ContentManagerApp { get; set; }

        /// <summary>Gets or sets the content manager's address offered at sign-in.</summary>
        public static string ContentManagerDefaultUrl { get; set; }

        /// <summary>Gets or sets the account offered at the content manager's sign-in.</summary>
        public static string ContentManagerDefaultAutoFill { get; set; }

        /// <summary>Gets or sets the remote plants portal's address offered at sign-in.</summary>
        public static string TeraPortalDefaultUrl { get; set; }

        /// <summary>Gets or sets the account offered at the remote plants portal's sign-in.</summary>
        public static string TeraPortalDefaultAutoFill { get; set; }

        /// <summary>Gets or sets whether the sign-in asks for the tenant.</summary>
        public static bool ShowTenantEntry { get; set; }

        /// <summary>Gets or sets the tenant of the app's own cloud account, used when the user has signed in to none; the
        /// settings' public tenant unless the app sets one.</summary>
        public static string ArmillaDefaultTenant { get => armillaDefaultTenant ?? Utils.ApplicationSettings.ArmillaPublicTenant; set => armillaDefaultTenant = value; }

        private static string armillaDefaultTenant;

        /// <summary>Gets or sets the user of the app's own cloud account.</summary>
        public static string ArmillaDefaultUsername { get; set; }

        /// <summary>Gets or sets the password of the app's own cloud account.</summary>
        public static string ArmillaDefaultPassword { get; set; }

        /// <summary>Gets or sets whether the product packages can be updated without asking.</summary>
        public static bool EnableAutoUpdatePackage { get; set; }

        /// <summary>Gets or sets when the packages are updated without asking, until the user chooses.</summary>
        public static AutoUpdatePackageStatus AutoUpdatePackageDefaultValue { get; set; } = AutoUpdatePackageStatus.OnDemand;

        #endregion
        #region Links

        /// <summary>Gets or sets whether the app reads and writes NFC tags.</summary>
        public static bool NfcSupport { get; set; }

        /// <summary>Gets or sets whether the app connects by Bluetooth LE.</summary>
        public static bool BleSupport { get; set; }

        /// <summary>Gets or sets whether the app connects by Wi-Fi.</summary>
        public static bool WifiSupport { get; set; }

        /// <summary>Gets or sets whether the app connects to remote plants through the cloud.</summary>
        public static bool RemoteSupport { get; set; }

        /// <summary>Gets or sets whether the app connects to Wi-Fi gateways.</summary>
        public static bool WifiGtwSupport { get; set; }

        /// <summary>Gets or sets whether the app connects to CPCO devices.</summary>
        public static bool CpcoSupport { get; set; }

        /// <summary>Gets or sets whether the app connects on its own to the last device at its start.</summary>
        public static bool EnableAutoConnect { get; set; }

        #endregion
        #region Screens

        /// <summary>Gets or sets whether the alarms screen is offered.</summary>
        public static bool AlarmsSupport { get; set; }

        /// <summary>Gets or sets whether the data screen is offered.</summary>
        public static bool DataSupport { get; set; }

        /// <summary>Gets or sets whether the parameter list is offered.</summary>
        public static bool ParametersSupport { get; set; }

        /// <summary>Gets or sets whether the configurations are offered.</summary>
        public static bool ConfigurationsSupport { get; set; }

        /// <summary>Gets or sets whether sharing the configurations is offered.</summary>
        public static bool ShareSupport { get; set; }

        /// <summary>Gets or sets whether PGDX displays are offered.</summary>
        public static bool PgdxSupport { get; set; }

        /// <summary>Gets or sets whether the live values are offered.</summary>
        public static bool LiveSupport { get; set; }

        /// <summary>Gets or sets whether the graphs are offered.</summary>
        public static bool GraphSupport { get; set; }

        /// <summary>Gets or sets whether the event log is offered.</summary>
        public static bool EventSupport { get; set; }

        /// <summary>Gets or sets whether the dynamic view shows the button that saves the configuration.</summary>
        public static bool DynamicView_ShowSaveConfigurationButton { get; set; }

        #endregion
    }
}
