namespace ObvaVex.Mobile.Contracts
{
    /// <summary>
    /// Tells which web view the phone shows web pages with.
    /// </summary>
    public interface IWebViewInfo
    {
        /// <summary>
        /// Gets the phone's web view; null when it is not known.
        /// </summary>
        WebViewInfo? GetCurrent();
    }
}
