using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Threading.Tasks;
using Newtonsoft.Json;
using ObvaVex.CloudServices;
using ObvaVex.Commissioning.Mobile.Resources;
using ObvaVex.Commissioning.Mobile.Services;
using ObvaVex.Commissioning.Mobile.Utils;
using ObvaVex.Commissioning.Mobile.ViewModels.BaseClasses;
using ObvaVex.Commissioning.ViewModels;
using ObvaVex.Components.Services;

namespace ObvaVex.Commissioning.Mobile.UI.ViewModels
{
    /// <summary>
    /// The news screen; it also downloads the app's feed and the broadcast feed and keeps them in the
    /// registry, where the menu's badge and the notifications read them.
    /// </summary>
    public class NewsViewModel : BaseMobileNavigableViewModel
    {
        private const string FeedKey = "NewsFeedCache";
        private const string BroadcastKey = "NewsFeedBroadcastCache";

        /// <summary>
        /// Class constructor.
        /// </summary>
        public NewsViewModel()
        {
            PageTitle = ApplicaStrings.News;
        }

        /// <summary>
        /// Gets the news of the app's feed and of the broadcast feed, newest first.
        /// </summary>
        public List<NewsItem> Items { get; private set; }

        /// <summary>
        /// Shows the kept feeds and stores when each was read, which clears the menu's badge.
        /// </summary>
        public override void Initialize()
        {
            base.Initialize();
            var registry = IoC.Instance.Resolve<IRegistryService>();
            var feed = ParseCachedNewsFeed(registry);
            var broadcast = ParseCachedNewsFeedBroadcast(registry);
            Items = (feed?.Items ?? new NewsItem[0]).Union(broadcast?.Items ?? new NewsItem[0]).OrderByDescending(i => i.PubDate).ToList();
            OnPropertyChanged(nameof(Items));
            if (feed != null)
                registry.TrySetValue("NewsFeedLastReadDate", feed.LastUpdate);
            if (broadcast != null)
                registry.TrySetValue("NewsFeedBroadcastLastReadDate", broadcast.LastUpdate);
            MobileWorkspace?.NotifyNewsChanged();
        }

        /// <summary>
        /// Downloads both feeds from the cloud and keeps them; a feed that fails keeps its former copy.
        /// </summary>
        public static async Task DownloadAndCacheNewsFeed()
        {
            var registry = IoC.Instance.Resolve<IRegistryService>();
            await DownloadAndCache(registry, $"feed/{ApplicationConstants.AppName}-news.json", FeedKey);
            await DownloadAndCache(registry, "feed/broadcast-news.json", BroadcastKey);
            (IoC.Instance.Resolve<WorkspaceDesignerViewModel>() as MobileWorkspace)?.NotifyNewsChanged();
        }

        /// <summary>
        /// Gets the kept copy of the app's feed; null when there is none.
        /// </summary>
        public static Feed ParseCachedNewsFeed(IRegistryService registry) => Parse(registry, FeedKey);

        /// <summary>
        /// Gets the kept copy of the broadcast feed; null when there is none.
        /// </summary>
        public static Feed ParseCachedNewsFeedBroadcast(IRegistryService registry) => Parse(registry, BroadcastKey);

        private static async Task DownloadAndCache(IRegistryService registry, string path, string key)
        {
            try
            {
                using (var response = await ContentManagerApi.ExtraDownload(path, ApplicationSettings.ArmillaPublicTenant, 5000))
                {
                    if (response.StatusCode == HttpStatusCode.OK)
                        registry.TrySetValue(key, await response.Content.ReadAsStringAsync());
                }
            }
            catch (Exception)
            {
            }
        }

        private static Feed Parse(IRegistryService registry, string key)
        {
            try
            {
                return registry.TryGetValue(key, out string json, null) && !string.IsNullOrWhiteSpace(json) ? JsonConvert.DeserializeObject<Feed>(json) : null;
            }
            catch (JsonException)
            {
                return null;
            }
        }
    }
}
