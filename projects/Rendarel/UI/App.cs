using ObvaVex.Commissioning.Mobile.UI;

namespace Rendarel.UI
{
    /// <summary>
    /// Reuses the shared commissioning app unchanged; this subclass adds nothing.
    /// </summary>
    public class App : ObvaVex.Commissioning.Mobile.UI.App
    {
        /// <summary>
        /// The base constructor still runs first, despite the empty body.
        /// </summary>
        public App()
        {

        }
    }
}
