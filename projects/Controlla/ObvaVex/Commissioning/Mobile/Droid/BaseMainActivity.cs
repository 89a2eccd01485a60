using System;
using System.IO;
using Android.OS;
using ObvaVex.Commissioning.Mobile.Droid.Services;
using ObvaVex.Components.Services;
using ObvaVex.Utils;
using Xamarin.CommunityToolkit.Initializer;
using Xamarin.Forms.Platform.Android;

namespace ObvaVex.Commissioning.Mobile.Droid
{
    /// <summary>
    /// The main activity of an app of the family: sets the app's constants, loads its assemblies into IoC,
    /// registers its services, starts Xamarin.Forms and shows the app's application.
    /// </summary>
    public abstract class BaseMainActivity : FormsAppCompatActivity
    {
        #region Methods

        /// <inheritdoc />
        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            AppDomain.CurrentDomain.UnhandledException += (sender, e) => WriteCrashLog(e.ExceptionObject);
            SetCustomApplicationConstants();
            LoadCustomAssemblies();
            RegisterCustomServices();
            global::Xamarin.Forms.Forms.Init(this, savedInstanceState);
            new XCTInitCaller().CallInit();
            LoadApplication(GetCustomApplicationInstance());
        }

        /// <summary>
        /// Sets the app's constants: its name, cloud accounts, features and disclaimer.
        /// </summary>
        protected abstract void SetCustomApplicationConstants();

        /// <summary>
        /// Gets the app's application.
        /// </summary>
        protected abstract UI.App GetCustomApplicationInstance();

        /// <summary>
        /// Adds the assemblies whose classes implement the app's services: the library and the phone's services.
        /// </summary>
        protected virtual void LoadCustomAssemblies()
        {
            IoC.Instance.AddCustomAssembly(typeof(IoC).Assembly);
            IoC.Instance.AddCustomAssembly(typeof(SerialService).Assembly);
        }

        /// <summary>
        /// Registers the services the scan of the assemblies does not find: the phone's platform.
        /// </summary>
        protected virtual void RegisterCustomServices()
        {
            IoC.Instance.Register<IPlatformService, DroidPlatformService>();
        }

        /// <summary>
        /// Queues an unhandled exception as a crash log, uploaded at the next start.
        /// </summary>
        private static void WriteCrashLog(object exception)
        {
            var folder = PathUtils.Combine(Environment.GetFolderPath(Environment.SpecialFolder.MyDocuments), Constants.FOLDER_CRASH_LOGS);
            Directory.CreateDirectory(folder);
            File.WriteAllText(PathUtils.Combine(folder, $"{DateTime.UtcNow:yyyyMMddHHmmssfff}.txt"), exception?.ToString());
        }

        #endregion
    }
}
