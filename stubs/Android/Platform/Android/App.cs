// Stand-in for Mono.Android's Android.App types that the app uses: activities, the application and the manifest's
// activity and meta-data attributes. An activity is started as Android starts it: created, then its OnCreate run on the main thread.
using System;
using System.Reflection;
using Android.Content;
using Android.Content.PM;
using Android.OS;

namespace Android.App
{
    /// <summary>
    /// One screen of the app.
    /// </summary>
    public class Activity : Context
    {
        /// <summary>
        /// Gets the layout shown, by resource id.
        /// </summary>
        public int ContentView { get; private set; }

        /// <summary>
        /// Gets whether the activity has finished.
        /// </summary>
        public bool IsFinishing { get; private set; }

        /// <summary>
        /// Called when the activity is created.
        /// </summary>
        protected virtual void OnCreate(Bundle savedInstanceState)
        {
        }

        /// <summary>
        /// Shows a layout; nothing is drawn here.
        /// </summary>
        public virtual void SetContentView(int layoutResID) => ContentView = layoutResID;

        /// <summary>
        /// Starts the activity of an intent on the main thread; a NoHistory activity finishes once it has started it.
        /// </summary>
        public virtual void StartActivity(Intent intent)
        {
            MainLooper.Instance.Send(_ =>
            {
                var activity = (Activity)Activator.CreateInstance(intent.Component);
                activity.OnCreate(null);
                if (GetType().GetCustomAttribute<ActivityAttribute>()?.NoHistory == true)
                    Finish();
            }, null);
        }

        /// <summary>
        /// Closes the activity.
        /// </summary>
        public virtual void Finish() => IsFinishing = true;
    }

    /// <summary>
    /// The app's process-wide context.
    /// </summary>
    public class Application : Context
    {
        /// <summary>
        /// Gets the application's context.
        /// </summary>
        public static Context Context { get; } = new Application();
    }

    /// <summary>
    /// Declares an activity in the manifest.
    /// </summary>
    [AttributeUsage(AttributeTargets.Class)]
    public sealed class ActivityAttribute : Attribute
    {
        public string Label { get; set; }

        public bool MainLauncher { get; set; }

        public LaunchMode LaunchMode { get; set; }

        public bool ResizeableActivity { get; set; }

        public bool NoHistory { get; set; }

        public string Icon { get; set; }

        public string Theme { get; set; }

        public ConfigChanges ConfigurationChanges { get; set; }

        public ScreenOrientation ScreenOrientation { get; set; }
    }

    /// <summary>
    /// Declares a named meta-data entry of a component in the manifest.
    /// </summary>
    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
    public sealed class MetaDataAttribute : Attribute
    {
        /// <summary>
        /// Class constructor.
        /// </summary>
        public MetaDataAttribute(string name)
        {
            Name = name;
        }

        /// <summary>
        /// Gets the entry's name.
        /// </summary>
        public string Name { get; }

        /// <summary>
        /// Gets or sets the resource the entry points to.
        /// </summary>
        public string Resource { get; set; }
    }
}
