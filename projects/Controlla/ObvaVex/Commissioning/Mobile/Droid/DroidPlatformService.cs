using Android.App;
using ObvaVex.Commissioning.Mobile.Services;

namespace ObvaVex.Commissioning.Mobile.Droid
{
    /// <summary>
    /// The platform's facts on Android: the app's version is the one of its package.
    /// </summary>
    public class DroidPlatformService : DefaultPlatformService
    {
        /// <inheritdoc />
        public override string AssemblyVersion => Application.Context.PackageManager.GetPackageInfo(Application.Context.PackageName, 0).VersionName;
    }
}
