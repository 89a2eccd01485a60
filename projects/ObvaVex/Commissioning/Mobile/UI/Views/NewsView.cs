using ObvaVex.Commissioning.Mobile.UI.ViewModels;

namespace ObvaVex.Commissioning.Mobile.UI.Views
{
    /// <summary>
    /// The news of both feeds, newest first.
    /// </summary>
    public class NewsView : ScreenView
    {
        /// <summary>
        /// Class constructor.
        /// </summary>
        public NewsView()
        {
            Show(List(nameof(NewsViewModel.Items), null, nameof(NewsItem.Title), nameof(NewsItem.Description)));
        }
    }
}
