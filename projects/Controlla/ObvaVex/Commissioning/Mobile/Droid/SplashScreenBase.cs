using Android.App;
using Android.OS;

namespace ObvaVex.Commissioning.Mobile.Droid
{
    /// <summary>
    /// The splash screen of an app of the family: shows the app's layout, then opens the app's main activity.
    /// </summary>
    public abstract class SplashScreenBase : Activity
    {
        #region Methods

        /// <inheritdoc />
        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);
            SetCustomContentView();
            StartCustomActivity();
        }

        /// <summary>
        /// Shows the app's splash layout.
        /// </summary>
        protected abstract void SetCustomContentView();

        /// <summary>
        /// Opens the app's main activity.
        /// </summary>
        protected abstract void StartCustomActivity();

        #endregion
    }
}
