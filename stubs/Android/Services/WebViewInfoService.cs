// Stand-in for the phone's web view: the stand-in's own, which draws nothing.
using ObvaVex.Mobile.Contracts;

namespace ObvaVex.Commissioning.Mobile.Droid.Services
{
    /// <summary>
    /// Tells the stand-in's web view.
    /// </summary>
    public class WebViewInfoService : IWebViewInfo
    {
        /// <inheritdoc />
        public WebViewInfo? GetCurrent() => new WebViewInfo("Stand-in web view", "1.0");
    }
}
