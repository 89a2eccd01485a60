/*
 * Configures the shared base activity for this app through its override hooks. It adds this
 * assembly to the IoC container and resolves the app instance from the container. It starts
 * Firebase and registers the analytics service. It also fills ApplicationConstants with feature
 * switches, portal defaults, the update policy and a disclaimer with an export action.
 * LoadCustomAssemblies and RegisterCustomServices do their own work first and then call the base
 * hook. The other two overrides do not call the base.
 */
using System;
using System.Reflection;
using Android.App;
using AndroidX.Core.Content;
using Rendarel.UI;
using Firebase;
using ObvaVex;
using ObvaVex.Commissioning;
using ObvaVex.Commissioning.Mobile;
using ObvaVex.Commissioning.Mobile.Droid;
using ObvaVex.Commissioning.Mobile.Resources;
using ObvaVex.Commissioning.Mobile.UI;
using ObvaVex.Commissioning.Mobile.Utils;
using ObvaVex.Commissioning.Services.Contracts;
using Xamarin.CommunityToolkit.Initializer;
using Xamarin.Essentials;

namespace Controlla.Droid
{
    public class MainActivity : BaseMainActivity
    {
        public const string APP_NAME = "Controlla";
        public const string DROID_APP_PACKAGE_NAME = "com.pribero.controlla";
        public const string DROID_PROVIDER_AUTHORITY = "com.pribero.controlla.provider";

        protected override void LoadCustomAssemblies()
        {
            // The executing assembly is added before the base hook runs.
            IoC.Instance.AddCustomAssembly(Assembly.GetExecutingAssembly());
            base.LoadCustomAssemblies();
        }

        protected override ObvaVex.Commissioning.Mobile.UI.App GetCustomApplicationInstance()
        {
            // The resolved Rendarel.UI.App must derive from the mobile UI App type that this
            // method returns.
            return IoC.Instance.Resolve<Rendarel.UI.App>();
        }

        protected override void RegisterCustomServices()
        {
            // Firebase is initialized before the analytics service is registered, so that
            // service's FirebaseAnalytics.GetInstance calls run after initialization.
            FirebaseApp.InitializeApp(this);

            IoC.Instance.Register<IFirebaseAnalyticsService, FirebaseAnalyticsService>(false);

            base.RegisterCustomServices();
        }

        protected override void SetCustomApplicationConstants()
        {
            // App Name
            ApplicationConstants.AppName = APP_NAME;

            // ContentManager
            ApplicationConstants.ContentManagerApp = "controlla";
            ApplicationConstants.ContentManagerDefaultUrl = string.Empty;
            ApplicationConstants.ContentManagerDefaultAutoFill = string.Empty;

            // TeraPortal
            ApplicationConstants.TeraPortalDefaultUrl = "portal.example";
            ApplicationConstants.TeraPortalDefaultAutoFill = string.Empty;
            ApplicationConstants.ShowTenantEntry = true;

            // NFC
            ApplicationConstants.NfcSupport = false;

            // BLE
            ApplicationConstants.BleSupport = true;

            // WIFI
            ApplicationConstants.WifiSupport = true;

            // Remote
            ApplicationConstants.RemoteSupport = true;

            // Alarm
            ApplicationConstants.AlarmsSupport = false;

            // Data
            ApplicationConstants.DataSupport = false;

            // Parameters
            ApplicationConstants.ParametersSupport = false;

            // Configurations
            ApplicationConstants.ConfigurationsSupport = false;

            // Pgdx
            ApplicationConstants.PgdxSupport = true;

            // Servizi
            ApplicationConstants.WifiGtwSupport = true;
            ApplicationConstants.CpcoSupport = true;

            // Live
            ApplicationConstants.LiveSupport = true;

            // Graph
            ApplicationConstants.GraphSupport = true;

            // Event
            ApplicationConstants.EventSupport = true;

            // Others
            ApplicationConstants.DynamicView_ShowSaveConfigurationButton = true;
            ApplicationConstants.EnableAutoConnect = true;

            // Images
            ApplicationConstants.InfoPageLogo = "controlla_logo.png";

            // Update
            ApplicationConstants.EnableAutoUpdatePackage = true;
            ApplicationConstants.AutoUpdatePackageDefaultValue = AutoUpdatePackageStatus.OnDemand;

            // Disclaimer
            ApplicationConstants.ShowFirstSetup = true;
            // The list is cleared before adding, so running this method again leaves one
            // disclaimer entry instead of duplicates.
            ApplicationConstants.AdditionalInfos.Clear();
            // Each entry holds a title getter, a text getter and a list of optional named actions.
            // Because the getters are lambdas, ApplicaStrings is read when they are invoked, not
            // when this entry is built.
            ApplicationConstants.AdditionalInfos.Add((() => ApplicaStrings.DisclaimerTitle, () => ApplicaStrings.DisclaimerText,
                new System.Collections.Generic.List<(Func<string> name, Action<object> action)?>() { ((() => ApplicaStrings.Export, (context) =>
                {
                    // The export action ignores its context argument and exports the disclaimer
                    // title and text.
                    ApplicationUtils.ExportDocument(ApplicaStrings.DisclaimerTitle, ApplicaStrings.DisclaimerText);
                }))}));
        }
    }
}
