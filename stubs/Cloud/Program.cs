// Stands in for the cloud the app talks to: starts the stand-in server (CloudServer) and runs until stopped.
// Usage: CloudStandIn [--port N] [--data FOLDER] [--token-lifetime SECONDS]; or the environment variables
// CLOUD_PORT, CLOUD_DATA and CLOUD_TOKEN_LIFETIME. By default port 5080, the "data" folder beside the program,
// tokens valid for an hour.
using System;
using System.IO;
using System.Threading;

namespace CloudStandIn
{
    /// <summary>
    /// The stand-in's command line.
    /// </summary>
    public static class Program
    {
        /// <summary>
        /// Starts the server and waits for Ctrl+C or the end of the process.
        /// </summary>
        public static void Main(string[] args)
        {
            string Option(string name, string variable, string fallback)
            {
                int at = Array.IndexOf(args, name);
                return at >= 0 && at + 1 < args.Length ? args[at + 1] : Environment.GetEnvironmentVariable(variable) ?? fallback;
            }

            int port = int.Parse(Option("--port", "CLOUD_PORT", "5080"));
            string data = Option("--data", "CLOUD_DATA", Path.Combine(AppContext.BaseDirectory, "data"));
            var lifetime = TimeSpan.FromSeconds(int.Parse(Option("--token-lifetime", "CLOUD_TOKEN_LIFETIME", "3600")));

            using (var server = new CloudServer(data, port, lifetime))
            using (var stop = new ManualResetEventSlim())
            {
                Console.CancelKeyPress += (s, e) => { e.Cancel = true; stop.Set(); };
                AppDomain.CurrentDomain.ProcessExit += (s, e) => stop.Set();
                server.Start();
                Console.WriteLine($"Cloud stand-in on {server.BaseAddress}, data in {Path.GetFullPath(data)}");
                stop.Wait();
            }
        }
    }
}
