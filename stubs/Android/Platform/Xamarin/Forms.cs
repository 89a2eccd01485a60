// Stand-in for Xamarin.Forms' Android platform (Xamarin.Forms.Platform.Android): it lets Xamarin.Forms run for real on
// the main thread, but draws nothing: as each page appears, its title and buttons are written to standard output
// instead, and a button is tapped by typing its text.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Reflection;
using System.Security.Cryptography;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using Android;
using Android.App;
using Android.Content;
using Android.OS;
using Xamarin.Forms.Internals;

namespace Xamarin.Forms
{
    /// <summary>
    /// Starts Xamarin.Forms on the platform.
    /// </summary>
    public static class Forms
    {
        /// <summary>
        /// Installs the platform's services and takes the phone's locale for the user interface.
        /// </summary>
        public static void Init(Context activity, Bundle bundle)
        {
            Device.PlatformServices = new AndroidPlatformServices();
            Device.SetIdiom(TargetIdiom.Phone);
            DependencyService.Register<ISystemResourcesProvider, SystemResourcesProvider>();
            CultureInfo.DefaultThreadCurrentCulture = CultureInfo.CurrentCulture;
            CultureInfo.DefaultThreadCurrentUICulture = CultureInfo.CurrentUICulture;
        }

        private sealed class SystemResourcesProvider : ISystemResourcesProvider
        {
            public IResourceDictionary GetSystemResources() => new ResourceDictionary();
        }

        private sealed class LooperTicker : Ticker
        {
            private Timer timer;

            protected override void EnableTimer() => timer = new Timer(_ => MainLooper.Instance.Post(__ => SendSignals(), null), null, 16, 16);

            protected override void DisableTimer() => timer?.Dispose();
        }

        private sealed class AndroidPlatformServices : IPlatformServices
        {
            private static readonly HttpClient client = new HttpClient();

            public bool IsInvokeRequired => !MainLooper.Instance.IsCurrentThread;

            public string RuntimePlatform => Device.Android;

            public OSAppTheme RequestedTheme => OSAppTheme.Light;

            public void BeginInvokeOnMainThread(Action action) => MainLooper.Instance.Post(_ => action(), null);

            public Ticker CreateTicker() => new LooperTicker();

            public Assembly[] GetAssemblies() => AppDomain.CurrentDomain.GetAssemblies();

            public string GetHash(string input) => GetMD5Hash(input);

            public string GetMD5Hash(string input) => Convert.ToHexString(MD5.HashData(Encoding.UTF8.GetBytes(input))).ToLowerInvariant();

            public double GetNamedSize(NamedSize size, Type targetElementType, bool useOldSizes) => size switch
            {
                NamedSize.Micro => 10,
                NamedSize.Small => 14,
                NamedSize.Large => 22,
                NamedSize.Title => 24,
                _ => 18,
            };

            public Color GetNamedColor(string name) => Color.Default;

            public Task<Stream> GetStreamAsync(Uri uri, CancellationToken cancellationToken) => client.GetStreamAsync(uri, cancellationToken);

            public IIsolatedStorageFile GetUserStoreForApplication() => throw new NotSupportedException();

            public void OpenUriAction(Uri uri) => Console.WriteLine($"Open: {uri}");

            public void StartTimer(TimeSpan interval, Func<bool> callback)
            {
                Timer timer = null;
                timer = new Timer(_ => MainLooper.Instance.Post(__ =>
                {
                    if (!callback())
                        timer.Dispose();
                }, null), null, interval, interval);
            }

            public void QuitApplication() => Environment.Exit(0);

            public SizeRequest GetNativeSize(VisualElement view, double widthConstraint, double heightConstraint) => new SizeRequest();
        }
    }
}

namespace Xamarin.Forms.Platform.Android
{
    /// <summary>
    /// The activity that shows a Xamarin.Forms application. The screen is the terminal: as each titled page appears,
    /// its title and its buttons are written; a line typed with a button's text taps that button on the page shown.
    /// </summary>
    public class FormsAppCompatActivity : Activity
    {
        /// <summary>
        /// Shows the application: its main page appears, then the pages it opens.
        /// </summary>
        protected void LoadApplication(Application application)
        {
            Application.Current = application;
            application.PageAppearing += (sender, page) =>
            {
                if (!string.IsNullOrEmpty(page.Title))
                    Console.WriteLine(page.Title + string.Concat(Buttons(page).Select(b => $" [{b.Text}]")));
            };
            application.MainPage?.SendAppearing();
            new Thread(() =>
            {
                string line;
                while ((line = Console.ReadLine()) != null)
                {
                    string text = line.Trim();
                    MainLooper.Instance.Post(_ => Buttons(Shown(application)).FirstOrDefault(b => string.Equals(b.Text, text, StringComparison.OrdinalIgnoreCase))?.SendClicked(), null);
                }
            }) { IsBackground = true }.Start();
        }

        private static Page Shown(Application application)
        {
            var main = application.MainPage;
            return main.Navigation.ModalStack.LastOrDefault() ?? ((main as FlyoutPage)?.Detail ?? main).Navigation.NavigationStack.LastOrDefault();
        }

        private static IEnumerable<Button> Buttons(Element element)
        {
            return element == null ? Enumerable.Empty<Button>() : ((IElementController)element).LogicalChildren.SelectMany(child => child is Button button ? new[] { button } : Buttons(child));
        }
    }
}
