using System;

namespace ObvaVex.Commissioning.Mobile.UI.ViewModels
{
    /// <summary>
    /// One news of a feed; two news with the same Guid are the same news.
    /// </summary>
    public class NewsItem : IEquatable<NewsItem>
    {
        /// <summary>Gets or sets the publication date, in seconds since the epoch.</summary>
        public ulong PubDate { get; set; }

        /// <summary>Gets or sets the category: Apps, Maintenance, or any other for marketing.</summary>
        public string Category { get; set; }

        /// <summary>Gets or sets the news' identity.</summary>
        public string Guid { get; set; }

        /// <summary>Gets or sets the title.</summary>
        public string Title { get; set; }

        /// <summary>Gets or sets the short text shown in the list.</summary>
        public string Preview { get; set; }

        /// <summary>Gets or sets the whole text.</summary>
        public string Description { get; set; }

        /// <inheritdoc />
        public bool Equals(NewsItem other) => other != null && other.Guid == Guid;

        /// <inheritdoc />
        public override bool Equals(object obj) => Equals(obj as NewsItem);

        /// <inheritdoc />
        public override int GetHashCode() => Guid?.GetHashCode() ?? 0;
    }
}
