using System.Runtime.CompilerServices;
using Xamarin.CommunityToolkit.Helpers;
using Xamarin.Forms;

namespace Xamarin.CommunityToolkit.Initializer
{
    /// <summary>
    /// Initializer for XCT.
    /// </summary>
    internal sealed class XCTInitCaller
    {
        /// <summary>
        /// Calls the init method.
        /// </summary>
        public void CallInit()
        {
            // Runs the toolkit's own initialisation; it has to run before toolkit features are
            // used.
            XCT.Init();
        }
    }
}
