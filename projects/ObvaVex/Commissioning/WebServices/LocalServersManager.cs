using System;
using ObvaVex.Commissioning.DataModels;
using ObvaVex.Utils;
using System.IO;
using System.Net;
using System.Threading.Tasks;
using ObvaVex.Commissioning.WebServices.Contracts;

namespace ObvaVex.Commissioning.WebServices
{
    /// <summary>
    /// The local web server of the hosted web displays: it listens on 127.0.0.1 only, lets every request manager of
    /// the program answer a request first, and serves the static files under <see cref="FilesRootPath" /> otherwise.
    /// One server runs for the whole program, whichever instance starts it.
    /// </summary>
    public class LocalServersManager
    {
        #region Attributes

        /// <summary>
        /// The port used when none is set.
        /// </summary>
        public const int DefaultPort = 8090;

        private static readonly object syncRoot = new object();
        private static HttpListener listener;
        private static string filesRootPath;

        #endregion
        #region Properties

        /// <summary>
        /// Gets the port the server listens on: [LOCALSERVER] Port in the settings INI, else <see cref="DefaultPort"/>.
        /// </summary>
        public static int Port => new INIFile(File.Exists(WorkspacePathsProvider.ApplicationSettingsPath) ? WorkspacePathsProvider.ApplicationSettingsPath : null)
            .GetField("LOCALSERVER", "Port", DefaultPort);

        /// <summary>
        /// Gets or sets the folder of the static files served.
        /// </summary>
        public string FilesRootPath
        {
            get => filesRootPath;
            set => filesRootPath = value;
        }

        /// <summary>
        /// Gets whether the server is listening.
        /// </summary>
        public bool IsActive
        {
            get { lock (syncRoot) return listener?.IsListening == true; }
        }

        #endregion
        #region Methods

        /// <summary>
        /// Starts listening on http://127.0.0.1:<see cref="Port" />/, unless the server is already active.
        /// </summary>
        public void Start()
        {
            lock (syncRoot)
            {
                if (listener?.IsListening == true)
                    return;
                listener = new HttpListener();
                listener.Prefixes.Add($"http://127.0.0.1:{Port}/");
                listener.Start();
                var current = listener;
                Task.Run(() => Listen(current));
            }
        }

        /// <summary>
        /// Stops listening.
        /// </summary>
        public void Stop()
        {
            lock (syncRoot)
            {
                listener?.Close();
                listener = null;
            }
        }

        private static async Task Listen(HttpListener server)
        {
            while (server.IsListening)
            {
                HttpListenerContext context;
                try
                {
                    context = await server.GetContextAsync();
                }
                catch (Exception) when (!server.IsListening)
                {
                    return;
                }
                catch (HttpListenerException)
                {
                    continue;
                }
                _ = Task.Run(() => Answer(context));
            }
        }

        /// <summary>
        /// Answers one request: the first request manager that recognises it, else a static file, else 404; the
        /// response is closed in every case.
        /// </summary>
        private static void Answer(HttpListenerContext context)
        {
            try
            {
                var answered = false;
                foreach (var manager in IoC.Instance.ResolveAll<IRequestManager>())
                {
                    if (answered = manager.ManageRequest(context))
                        break;
                }
                if (!answered)
                    ServeFile(context);
            }
            catch (Exception ex)
            {
                System.Diagnostics.Trace.TraceError($"LocalServersManager: {ex}");
                try { context.Response.StatusCode = (int)HttpStatusCode.InternalServerError; } catch (InvalidOperationException) { }
            }
            finally
            {
                try { context.Response.Close(); } catch (ObjectDisposedException) { }
            }
        }

        private static void ServeFile(HttpListenerContext context)
        {
            var root = filesRootPath;
            var relative = Uri.UnescapeDataString(context.Request.Url.AbsolutePath).TrimStart('/');
            var path = string.IsNullOrEmpty(root) ? null : Path.GetFullPath(Path.Combine(root, relative));
            if (path != null && Directory.Exists(path))
                path = Path.Combine(path, "index.html");
            var fullRoot = root == null ? null : Path.GetFullPath(root).TrimEnd(Path.DirectorySeparatorChar) + Path.DirectorySeparatorChar;
            if (path == null || !path.StartsWith(fullRoot, StringComparison.Ordinal) || !File.Exists(path))
            {
                context.Response.StatusCode = (int)HttpStatusCode.NotFound;
                return;
            }
            context.Response.ContentType = ContentType(Path.GetExtension(path));
            var content = File.ReadAllBytes(path);
            context.Response.ContentLength64 = content.Length;
            context.Response.OutputStream.Write(content, 0, content.Length);
        }

        private static string ContentType(string extension)
        {
            switch (extension.ToLowerInvariant())
            {
                case ".htm":
                case ".html": return "text/html";
                case ".js": return "application/javascript";
                case ".css": return "text/css";
                case ".json": return "application/json";
                case ".svg": return "image/svg+xml";
                case ".png": return "image/png";
                case ".jpg":
                case ".jpeg": return "image/jpeg";
                case ".csv": return "text/csv";
                case ".txt": return "text/plain";
                default: return "application/octet-stream";
            }
        }

        #endregion
    }
}
