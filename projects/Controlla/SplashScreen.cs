/*
 * Launcher activity that shows the splash layout and then opens MainActivity, with both steps
 * supplied as overrides to SplashScreenBase. It is portrait-only and handles screen-size and
 * orientation changes itself rather than being recreated.
 */
using Android.App;
using Android.Content;
using Android.Content.PM;
using ObvaVex.Commissioning.Mobile.Droid;

namespace Controlla.Droid
{
    /// <summary>
    /// Splash Screen
    /// </summary>
    [Activity(Label = "Controlla", MainLauncher = true, LaunchMode = LaunchMode.SingleTop, ResizeableActivity = false, NoHistory = true,
        Icon = "@drawable/app_icon", Theme = "@style/ApplicationSplashTheme", ConfigurationChanges = ConfigChanges.ScreenSize | ConfigChanges.Orientation, ScreenOrientation = ScreenOrientation.Portrait)]
    public class SplashScreen : SplashScreenBase
    {
        protected override void SetCustomContentView()
        {
            SetContentView(Resource.Layout.splash_screen);
        }

        /// <summary>
        /// Since NoHistory is set on this activity, pressing Back in MainActivity does not return
        /// to the splash.
        /// </summary>
        protected override void StartCustomActivity()
        {
            StartActivity(new Intent(this, typeof(Controlla.Droid.MainActivity)));
        }
    }
}
