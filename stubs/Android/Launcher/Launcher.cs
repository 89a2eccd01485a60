// Plays Android's part in starting the app, and no more: the app gets a data folder of its own, where the folders
// Android gives an app resolve and where the settings file pointing at the cloud stand-in is placed, then the home
// screen launches the activity that the app's manifest marks MainLauncher, as a tap on the app's icon does.
// Usage: Launcher [--app-data FOLDER] [--cloud-port N]; a fresh folder by default. The cloud stand-in runs beside the
// app on the settings' port (5080; 0 for none, when one runs already) until Ctrl+C.
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using Android.App;
using Android.Content;
using CloudStandIn;

namespace Android.Launcher
{
    /// <summary>
    /// The phone's home screen.
    /// </summary>
    public class Launcher : Activity
    {
        /// <summary>
        /// Starts the cloud stand-in and the app, and waits for Ctrl+C.
        /// </summary>
        public static void Main(string[] args)
        {
            string Option(string name, string fallback)
            {
                int at = Array.IndexOf(args, name);
                return at >= 0 && at + 1 < args.Length ? args[at + 1] : fallback;
            }

            string appData = Option("--app-data", Path.Combine(Path.GetTempPath(), "controlla-" + Guid.NewGuid().ToString("N")));
            int port = int.Parse(Option("--cloud-port", "5080"));
            using (var cloud = port == 0 ? null : new CloudServer(Path.Combine(AppContext.BaseDirectory, "data"), port, TimeSpan.FromHours(1)))
            using (var stop = new ManualResetEventSlim())
            {
                Console.CancelKeyPress += (s, e) => { e.Cancel = true; stop.Set(); };
                cloud?.Start();
                Console.WriteLine($"App data in {Path.GetFullPath(appData)}; cloud stand-in on {cloud?.BaseAddress ?? "none"}");
                Launch(appData);
                stop.Wait();
            }
        }

        /// <summary>
        /// Gives the app its data folder and launches its MainLauncher activity.
        /// </summary>
        public static void Launch(string appData)
        {
            Environment.SetEnvironmentVariable("HOME", Path.GetFullPath(appData));
            Environment.SetEnvironmentVariable("XDG_DATA_HOME", null);
            string local = Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData, Environment.SpecialFolderOption.Create);
            Environment.GetFolderPath(Environment.SpecialFolder.MyDocuments, Environment.SpecialFolderOption.Create);
            string settings = Path.Combine(local, "ApplicationSettings.ini");
            if (!File.Exists(settings))
                File.Copy(Path.Combine(AppContext.BaseDirectory, "ApplicationSettings.ini"), settings);
            Type mainLauncher = Assembly.Load("Controlla").GetTypes().Single(t => t.GetCustomAttribute<ActivityAttribute>()?.MainLauncher == true);
            new Launcher().StartActivity(new Intent(Application.Context, mainLauncher));
        }
    }
}
