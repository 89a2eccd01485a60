// Stand-in for Mono.Android's Android.Content types that the app uses: contexts, intents and the manifest's
// attributes.
using System;

namespace Android.Content
{
    /// <summary>
    /// The app's environment: an activity or the application.
    /// </summary>
    public abstract class Context
    {
    }

    /// <summary>
    /// A request to start an activity.
    /// </summary>
    public class Intent
    {
        /// <summary>
        /// Class constructor: an explicit intent for an activity class of the app.
        /// </summary>
        public Intent(Context packageContext, Type type)
        {
            Component = type;
        }

        /// <summary>
        /// Gets the activity class the intent starts.
        /// </summary>
        public Type Component { get; }
    }

    /// <summary>
    /// Declares a content provider in the manifest.
    /// </summary>
    [AttributeUsage(AttributeTargets.Class)]
    public sealed class ContentProviderAttribute : Attribute
    {
        /// <summary>
        /// Class constructor.
        /// </summary>
        public ContentProviderAttribute(string[] authorities)
        {
            Authorities = authorities;
        }

        /// <summary>
        /// Gets the provider's authorities.
        /// </summary>
        public string[] Authorities { get; }
    }
}

namespace Android.Content.PM
{
    /// <summary>
    /// How an activity is launched.
    /// </summary>
    public enum LaunchMode
    {
        Multiple,
        SingleTop,
        SingleTask,
        SingleInstance,
    }

    /// <summary>
    /// The configuration changes an activity handles itself.
    /// </summary>
    [Flags]
    public enum ConfigChanges
    {
        Orientation = 0x80,
        ScreenSize = 0x400,
    }

    /// <summary>
    /// The orientation of an activity's screen.
    /// </summary>
    public enum ScreenOrientation
    {
        Unspecified = -1,
        Landscape = 0,
        Portrait = 1,
    }
}
