using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using Android;
using CloudStandIn;
using ObvaVex.Commissioning.Mobile.Services;
using ObvaVex.Commissioning.ViewModels;
using ObvaVex.Communication;
using ObvaVex.Commissioning.Mobile.Resources;
using ObvaVex.Commissioning.Mobile.UI.ViewModels;
using ObvaVex.Commissioning.Mobile.UI.ViewModels.DataModel;
using ObvaVex.Mobile.ViewModels.BaseClasses;
using Xamarin.Forms;
using Xunit;

// The tests share one program, one simulated controller and one cloud, as a run does.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace ObvaVex.Tests
{
    /// <summary>
    /// Starts the program once, as the launcher does: the cloud stand-in over a copy of its data on a free port, the
    /// app data folder with the settings INI pointing at it (and the local web server on a free port), then the app's
    /// MainLauncher activity; the user accepts the first setup and home opens. Then acts as the user: the page shown,
    /// its buttons.
    /// </summary>
    internal static class TestHost
    {
        private static readonly object syncRoot = new object();

        /// <summary>
        /// Gets the screen the program opened at its start, before the user acted.
        /// </summary>
        public static BaseNavigableViewModel FirstScreen { get; private set; }

        /// <summary>
        /// Gets the view models of the pages shown since the start, in order.
        /// </summary>
        public static System.Collections.Concurrent.ConcurrentQueue<object> ScreensSeen { get; private set; }

        /// <summary>
        /// Gets the cloud stand-in.
        /// </summary>
        public static CloudServer Cloud { get; private set; }

        /// <summary>
        /// Gets the cloud stand-in's data folder.
        /// </summary>
        public static string CloudData { get; private set; }

        /// <summary>
        /// Gets the local web server's port.
        /// </summary>
        public static int LocalPort { get; private set; }

        /// <summary>
        /// Gets the app data folder.
        /// </summary>
        public static string AppData { get; private set; }

        /// <summary>
        /// Makes sure the program is started.
        /// </summary>
        public static void Start()
        {
            lock (syncRoot)
            {
                if (FirstScreen != null)
                    return;
                AppData = Path.Combine(Path.GetTempPath(), "obvavex-tests-" + Guid.NewGuid().ToString("N"));
                CloudData = Path.Combine(AppData, "cloud");
                CopyFolder(Path.Combine(AppContext.BaseDirectory, "data"), CloudData);
                Cloud = new CloudServer(CloudData, FreePort(), TimeSpan.FromHours(1));
                Cloud.Start();
                LocalPort = FreePort();
                var local = Path.Combine(AppData, ".local", "share");
                Directory.CreateDirectory(local);
                File.WriteAllText(Path.Combine(local, "ApplicationSettings.ini"), File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "ApplicationSettings.ini"))
                    .Replace("http://127.0.0.1:5080/", Cloud.BaseAddress).Replace("Port=8090", $"Port={LocalPort}"));
                Android.Launcher.Launcher.Launch(AppData);
                FirstScreen = WaitForScreen<BaseNavigableViewModel>();
                // Kept in a local, as the main thread must not wait for this constructor.
                var seen = ScreensSeen = new System.Collections.Concurrent.ConcurrentQueue<object>();
                Application.Current.PageAppearing += (sender, page) => seen.Enqueue(page.BindingContext);
                Home();
            }
        }

        /// <summary>
        /// Accepts the first setup's disclaimer when it is shown, as the user does, and waits for the home screen.
        /// </summary>
        public static void Home()
        {
            if (Shown?.BindingContext is SetupViewModel)
                Click(ApplicaStrings.Accept);
            WaitFor(() => Screen?.BindingContext?.GetType() == MasterPageViewModel.GetHomeViewModelType());
        }

        /// <summary>
        /// Gets the page the user sees: the top dialog, else the top screen.
        /// </summary>
        public static Page Shown => OnMainThread(() => Application.Current.MainPage.Navigation.ModalStack.LastOrDefault()) ?? Screen;

        /// <summary>
        /// Gets the top screen, under the dialogs.
        /// </summary>
        public static Page Screen => OnMainThread(() =>
        {
            var main = Application.Current.MainPage;
            return ((main as FlyoutPage)?.Detail ?? main).Navigation.NavigationStack.LastOrDefault();
        });

        /// <summary>
        /// Waits until the top screen (under the dialogs) is bound to a view model of a type, and gives that view model.
        /// </summary>
        public static T WaitForScreen<T>(int seconds = 20) where T : class
        {
            T viewModel = null;
            WaitFor(() => (viewModel = Screen?.BindingContext as T) != null, seconds);
            return viewModel;
        }

        /// <summary>
        /// Connects to the default simulator, reset unless told not to, by Wi-Fi from the connection screen, as the user
        /// does, and waits for its home.
        /// </summary>
        public static MobileWorkspace ConnectWifi(bool reset = true)
        {
            Start();
            if (reset)
                SimulatedController.ResetAll();
            MasterPageViewModel.ConnectPageViewModelFactory().Appear();
            WaitForScreen<ConnectionViewModel>();
            Click(ApplicaStrings.Wifi);
            WaitFor(() => Screen.BindingContext is DynamicUIViewModel);
            return (MobileWorkspace)IoC.Instance.Resolve<WorkspaceDesignerViewModel>();
        }

        /// <summary>
        /// Taps the button that has a text, as the user does: on the page shown, else on the screen under the dialogs that
        /// the connection screen may leave (other jobs answer them).
        /// </summary>
        public static void Click(string text)
        {
            OnMainThread(() =>
            {
                var button = Descendants(Shown).Concat(Descendants(Screen)).OfType<Button>().FirstOrDefault(b => b.Text == text && b.IsVisible);
                Assert.True(button != null, $"No button {text} on {Shown?.Title}");
                button.SendClicked();
                return button;
            });
        }

        /// <summary>
        /// Taps the first item of a list that matches, as the user does: on the page shown, else on the screen under the
        /// dialogs.
        /// </summary>
        public static void Pick<T>(Func<T, bool> which)
        {
            OnMainThread(() =>
            {
                var list = Descendants(Shown).Concat(Descendants(Screen)).OfType<CollectionView>().FirstOrDefault(l => l.IsVisible && l.ItemsSource?.OfType<T>().Any(which) == true);
                Assert.True(list != null, $"No such item on {Shown?.Title}");
                return list.SelectedItem = list.ItemsSource.OfType<T>().First(which);
            });
        }

        /// <summary>
        /// Taps an item of a list, as the user does.
        /// </summary>
        public static void Pick(object item) => Pick<object>(i => Equals(i, item));

        /// <summary>
        /// Taps an entry of the side menu, as the user does.
        /// </summary>
        public static void OpenMenu(string title)
        {
            OnMainThread(() =>
            {
                var menu = Descendants(((FlyoutPage)Application.Current.MainPage).Flyout).OfType<ListView>().Single();
                int index = menu.ItemsSource.Cast<MasterPageItem>().ToList().FindIndex(item => item.Title == title);
                Assert.True(index >= 0, $"No menu entry {title}");
                menu.NotifyRowTapped(index, null);
                return menu;
            });
        }

        /// <summary>
        /// Presses the phone's back button, as the user does.
        /// </summary>
        public static void Back() => OnMainThread(() => Application.Current.MainPage.SendBackButtonPressed());

        /// <summary>
        /// Answers a dialog as the user does, though others left open (the connection screen's) lie under or over it: waits
        /// for the one of a view model type that matches, types texts in its entries or picks them in its list, taps its
        /// button and waits until it is closed.
        /// </summary>
        public static T Answer<T>(Func<T, bool> which, string button, params string[] texts) where T : class
        {
            Page page = null;
            WaitFor(() => (page = OnMainThread(() => Application.Current.MainPage.Navigation.ModalStack.LastOrDefault(p => p.BindingContext is T viewModel && which(viewModel)))) != null);
            OnMainThread(() =>
            {
                foreach (var (entry, text) in Descendants(page).OfType<Entry>().Zip(texts))
                    entry.Text = text;
                foreach (var list in Descendants(page).OfType<CollectionView>().Where(list => texts.Length > 0))
                {
                    if (list.SelectionMode == SelectionMode.Multiple)
                        list.SelectedItems = texts.Cast<object>().ToList();
                    else
                        list.SelectedItem = texts[0];
                }
                Descendants(page).OfType<Button>().First(b => b.Text == button).SendClicked();
                return page;
            });
            WaitFor(() => !OnMainThread(() => Application.Current.MainPage.Navigation.ModalStack.Contains(page)));
            return (T)page.BindingContext;
        }

        /// <summary>
        /// Answers the choice shown among values, as the user does: picks the values, then taps a button.
        /// </summary>
        public static void Choose(string button, params string[] values) => Answer<SelectInputDialogViewModel>(dialog => true, button, values);

        /// <summary>
        /// Gets the view models of the dialogs open.
        /// </summary>
        public static object[] Dialogs() => OnMainThread(() => Application.Current.MainPage.Navigation.ModalStack.Select(p => p.BindingContext).ToArray());

        /// <summary>
        /// Types texts in the entries of the page shown, in order, as the user does.
        /// </summary>
        public static void Fill(params string[] texts)
        {
            OnMainThread(() =>
            {
                var entries = Descendants(Shown).OfType<Entry>().ToList();
                for (int i = 0; i < texts.Length; i++)
                    entries[i].Text = texts[i];
                return entries;
            });
        }

        /// <summary>
        /// Waits until a condition holds, or fails.
        /// </summary>
        public static void WaitFor(Func<bool> condition, int seconds = 20)
        {
            var end = DateTime.UtcNow.AddSeconds(seconds);
            while (!condition())
            {
                Assert.True(DateTime.UtcNow < end, "Timed out");
                Thread.Sleep(50);
            }
        }

        private static System.Collections.Generic.IEnumerable<Element> Descendants(Element element)
        {
            return ((IElementController)element).LogicalChildren.SelectMany(child => new[] { child }.Concat(Descendants(child)));
        }

        private static T OnMainThread<T>(Func<T> func)
        {
            T result = default;
            MainLooper.Instance.Send(_ => result = func(), null);
            return result;
        }

        private static int FreePort()
        {
            var listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            int port = ((IPEndPoint)listener.LocalEndpoint).Port;
            listener.Stop();
            return port;
        }

        private static void CopyFolder(string from, string to)
        {
            foreach (var file in Directory.GetFiles(from, "*", SearchOption.AllDirectories))
            {
                var target = Path.Combine(to, Path.GetRelativePath(from, file));
                Directory.CreateDirectory(Path.GetDirectoryName(target));
                File.Copy(file, target);
            }
        }
    }
}
