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
        /// Taps the button of the page shown that has a text, as the user does.
        /// </summary>
        public static void Click(string text)
        {
            OnMainThread(() =>
            {
                var button = Descendants(Shown).OfType<Button>().FirstOrDefault(b => b.Text == text);
                Assert.True(button != null, $"No button {text} on {Shown?.Title}");
                button.SendClicked();
                return button;
            });
        }

        /// <summary>
        /// Answers the dialog shown, as the user does: fills its entries in order, then taps its button.
        /// </summary>
        public static void Answer(string button, params string[] entries)
        {
            WaitFor(() => Shown != Screen && OnMainThread(() => Descendants(Shown).OfType<Button>().Any(b => b.Text == button)));
            Fill(entries);
            Click(button);
        }

        /// <summary>
        /// Connects to the default simulator, reset, by Wi-Fi from the connection screen, as the user does, and waits
        /// for its home.
        /// </summary>
        public static MobileWorkspace ConnectWifi()
        {
            Start();
            SimulatedController.ResetAll();
            MasterPageViewModel.ConnectPageViewModelFactory().Appear();
            WaitForScreen<ConnectionViewModel>().ConnectWifi.Execute(null);
            WaitFor(() => Screen.BindingContext is DynamicUIViewModel);
            return (MobileWorkspace)IoC.Instance.Resolve<WorkspaceDesignerViewModel>();
        }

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
        /// Picks an item of the list of the page shown, as the user does.
        /// </summary>
        public static void Pick(string item)
        {
            OnMainThread(() =>
            {
                var list = Descendants(Shown).OfType<CollectionView>().First();
                Assert.Contains(item, list.ItemsSource.Cast<object>());
                return list.SelectedItem = item;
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
