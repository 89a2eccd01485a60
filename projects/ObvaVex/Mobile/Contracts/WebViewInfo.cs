namespace ObvaVex.Mobile.Contracts
{
    /// <summary>
    /// A web view: its package name and version.
    /// </summary>
    public struct WebViewInfo
    {
        /// <summary>
        /// Class constructor.
        /// </summary>
        public WebViewInfo(string name, string version)
        {
            Name = name;
            Version = version;
        }

        /// <summary>
        /// Gets the name.
        /// </summary>
        public string Name { get; }

        /// <summary>
        /// Gets the version.
        /// </summary>
        public string Version { get; }
    }
}
