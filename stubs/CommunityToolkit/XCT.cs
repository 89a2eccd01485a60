// Stand-in for Xamarin.CommunityToolkit (not served by the package registry): the toolkit's initialiser,
// which on a phone registers the toolkit's effects and renderers. Nothing is drawn here, so it only
// records that it ran.
namespace Xamarin.CommunityToolkit.Helpers
{
    /// <summary>
    /// The toolkit's entry point.
    /// </summary>
    public static class XCT
    {
        /// <summary>
        /// Gets whether Init has run.
        /// </summary>
        public static bool IsInitialized { get; private set; }

        /// <summary>
        /// Initialises the toolkit.
        /// </summary>
        public static void Init() => IsInitialized = true;
    }
}
