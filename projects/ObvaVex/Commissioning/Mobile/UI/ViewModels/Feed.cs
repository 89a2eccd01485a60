using System.Collections.Generic;

namespace ObvaVex.Commissioning.Mobile.UI.ViewModels
{
    /// <summary>
    /// A news feed: its news and when it last changed.
    /// </summary>
    public class Feed
    {
        /// <summary>Gets or sets when the feed last changed, in seconds since the epoch.</summary>
        public ulong LastUpdate { get; set; }

        /// <summary>Gets or sets the news.</summary>
        public IEnumerable<NewsItem> Items { get; set; }
    }
}
