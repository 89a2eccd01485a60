// Stand-in for Xamarin.Forms' Android platform (Xamarin.Forms.Platform.Android): it lets Xamarin.Forms run for real on
// the main thread, but draws nothing: the page shown is written to standard output instead, and typed lines tap its
// buttons and list items, type into its fields, open the side menu and go back.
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
    /// The activity that shows a Xamarin.Forms application. The screen is the terminal: when a page appears, when a dialog
    /// over it closes and on an empty line, the page shown is written: its title, then what the user sees on it in order
    /// (each label's text, each field as "placeholder: text", each list item on its own line, the buttons in brackets, a
    /// web view as "Web: address"). A typed line taps the button or the list item with that text (an item also by the
    /// first words of its text), "Menu" opens the side menu, "Back" is the phone's back button, and "placeholder: text"
    /// types into that field; case is ignored.
    /// </summary>
    public class FormsAppCompatActivity : Activity
    {
        private static Page written;

        /// <summary>
        /// Shows the application: its main page appears, then the pages it opens.
        /// </summary>
        protected void LoadApplication(Application application)
        {
            Application.Current = application;
            // Written once the work that shows the page is done, so that the page holds what its screen loaded on showing.
            application.PageAppearing += (sender, page) => MainLooper.Instance.Post(_ => Write(page), null);
            // More than one dialog can close at a time, and one can close under another: what shows after is written once.
            application.ModalPopped += (sender, e) => MainLooper.Instance.Post(_ =>
            {
                if (Shown(application) != written)
                    Write(Shown(application));
            }, null);
            application.MainPage?.SendAppearing();
            new Thread(() =>
            {
                string line;
                while ((line = Console.ReadLine()) != null)
                {
                    string text = line.Trim();
                    MainLooper.Instance.Post(_ => Act(application, text), null);
                }
            }) { IsBackground = true }.Start();
        }

        /// <summary>
        /// Does what a typed line asks on the page shown.
        /// </summary>
        private static void Act(Application application, string text)
        {
            var menu = application.MainPage as FlyoutPage;
            var shown = Shown(application);
            bool Is(string name) => string.Equals(text, name, StringComparison.OrdinalIgnoreCase);
            if (text.Length == 0)
            {
                Write(shown);
                return;
            }
            // A tap anywhere closes the side menu; one of its entries then opens.
            if (menu != null && menu.IsPresented)
                menu.IsPresented = false;
            if (Is("Menu") && menu != null)
            {
                menu.IsPresented = true;
                Write(menu.Flyout);
            }
            else if (Is("Back"))
            {
                if (shown != menu?.Flyout && !(application.MainPage.Navigation.ModalStack.LastOrDefault()?.SendBackButtonPressed() ?? application.MainPage.SendBackButtonPressed()))
                    return;
                Write(Shown(application));
            }
            else
            {
                var seen = Seen(shown).ToList();
                var tap = seen.FirstOrDefault(s => s.Tap != null && Is(s.Name)).Tap
                    ?? seen.FirstOrDefault(s => s.Tap != null && s.Name.Length > text.Length && s.Name.StartsWith(text, StringComparison.OrdinalIgnoreCase) && !char.IsLetterOrDigit(s.Name[text.Length])).Tap;
                int colon = text.IndexOf(':');
                var field = colon < 0 ? null : seen.FirstOrDefault(s => s.Field != null && string.Equals(s.Name, text.Substring(0, colon).Trim(), StringComparison.OrdinalIgnoreCase)).Field;
                if (tap != null)
                    tap();
                else if (field != null)
                    field.Text = text.Substring(colon + 1).Trim();
            }
        }

        /// <summary>
        /// Gets the page shown: the top dialog, else the side menu when it is open, else the top screen.
        /// </summary>
        private static Page Shown(Application application)
        {
            var main = application.MainPage;
            var menu = main as FlyoutPage;
            return main.Navigation.ModalStack.LastOrDefault() ?? (menu?.IsPresented == true ? menu.Flyout : (menu?.Detail ?? main).Navigation.NavigationStack.LastOrDefault());
        }

        /// <summary>
        /// Writes a page as the user sees it; a page with nothing on it (the side menu's first blank screen, the pages that
        /// hold others) is not written.
        /// </summary>
        private static void Write(Page page)
        {
            if (!(page is ContentPage content) || (content.Content == null && string.IsNullOrEmpty(page.Title)))
                return;
            written = page;
            var text = new StringBuilder($"== {page.Title} ==");
            bool buttons = false;
            foreach (var (line, name, _, _) in Seen(page))
            {
                bool button = line == $"[{name}]";
                text.Append(button && buttons ? " " : Environment.NewLine).Append(line);
                buttons = button;
            }
            Console.WriteLine(text);
        }

        /// <summary>
        /// Gets what the user sees of an element and in it, in order: each line as written, the name that a typed line
        /// matches, what a tap does, and the field typed into.
        /// </summary>
        private static IEnumerable<(string Line, string Name, Action Tap, Entry Field)> Seen(Element element)
        {
            if (element == null || element is VisualElement visual && !visual.IsVisible)
                yield break;
            switch (element)
            {
                case Label label:
                    string text = label.Text ?? label.FormattedText?.ToString();
                    if (!string.IsNullOrEmpty(text))
                        yield return (text, text, null, null);
                    yield break;
                case Button button:
                    if (!string.IsNullOrEmpty(button.Text))
                        yield return ($"[{button.Text}]", button.Text, button.SendClicked, null);
                    yield break;
                case Entry entry:
                    yield return ($"{entry.Placeholder}: {(entry.IsPassword ? new string('*', entry.Text?.Length ?? 0) : entry.Text)}", entry.Placeholder ?? string.Empty, null, entry);
                    yield break;
                case WebView web:
                    yield return ($"Web: {(web.Source as UrlWebViewSource)?.Url}", null, null, null);
                    yield break;
                case ListView list:
                    int row = 0;
                    foreach (var item in list.ItemsSource ?? new object[0])
                    {
                        var cell = list.ItemTemplate?.CreateContent() as TextCell;
                        cell?.SetValue(BindableObject.BindingContextProperty, item);
                        int index = row++;
                        string name = cell?.Text ?? item.ToString();
                        yield return (name, name, () => list.NotifyRowTapped(index, null), null);
                    }
                    yield break;
                case SelectableItemsView items:
                    foreach (var item in items.ItemsSource ?? new object[0])
                    {
                        var template = items.ItemTemplate is DataTemplateSelector selector ? selector.SelectTemplate(item, items) : items.ItemTemplate;
                        var view = template?.CreateContent() as View;
                        view?.SetValue(BindableObject.BindingContextProperty, item);
                        string name = view == null ? item.ToString() : string.Join(" ", Seen(view).Select(s => s.Line));
                        yield return (name, name, () =>
                        {
                            if (items.SelectionMode != SelectionMode.Multiple)
                                items.SelectedItem = item;
                            else if (!items.SelectedItems.Remove(item))
                                items.SelectedItems.Add(item);
                        }, null);
                    }
                    yield break;
            }
            foreach (var child in ((IElementController)element).LogicalChildren)
                foreach (var seen in Seen(child))
                    yield return seen;
        }
    }
}
