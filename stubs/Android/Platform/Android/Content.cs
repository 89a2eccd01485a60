// Stand-in for Mono.Android's Android.Content types that the app uses: contexts, intents, the package manager and the
// manifest's attributes. The app's package is described by the AndroidManifest.xml packaged with it (beside its assembly).
using System;
using System.IO;
using System.Xml.Linq;
using Android.Content.PM;

namespace Android.Content
{
    /// <summary>
    /// The app's environment: an activity or the application.
    /// </summary>
    public abstract class Context
    {
        /// <summary>
        /// Gets the app's package name, from its manifest.
        /// </summary>
        public string PackageName => PackageManager.Manifest.Attribute("package")?.Value;

        /// <summary>
        /// Gets the package manager.
        /// </summary>
        public PackageManager PackageManager { get; } = new PackageManager();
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

        /// <summary>
        /// Gets or sets whether other apps may reach the provider directly.
        /// </summary>
        public bool Exported { get; set; }

        /// <summary>
        /// Gets or sets whether the provider may grant other apps access to its URIs.
        /// </summary>
        public bool GrantUriPermissions { get; set; }
    }
}

namespace Android.Content.PM
{
    /// <summary>
    /// Tells the facts of the installed packages: here, the app's own.
    /// </summary>
    public class PackageManager
    {
        private static readonly XNamespace android = "http://schemas.android.com/apk/res/android";

        internal XElement Manifest => XElement.Load(Path.Combine(AppContext.BaseDirectory, "AndroidManifest.xml"));

        /// <summary>
        /// Gets the facts of a package.
        /// </summary>
        public PackageInfo GetPackageInfo(string packageName, PackageInfoFlags flags) => new PackageInfo { VersionName = Manifest.Attribute(android + "versionName")?.Value };
    }

    /// <summary>
    /// The facts of a package.
    /// </summary>
    public class PackageInfo
    {
        /// <summary>
        /// Gets the package's version, as its users see it.
        /// </summary>
        public string VersionName { get; internal set; }
    }

    /// <summary>
    /// What GetPackageInfo also reads.
    /// </summary>
    [Flags]
    public enum PackageInfoFlags
    {
        None = 0,
    }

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
