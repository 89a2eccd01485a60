// Stand-in for the phone's share sheet: what would be shared is copied into a new folder of the app data's outbox, which
// the terminal names.
using System;
using System.IO;
using System.Linq;
using ObvaVex.Commissioning.Mobile.Services.Contracts;
using ObvaVex.Components.Services;

namespace ObvaVex.Commissioning.Mobile.Droid.Services
{
    /// <summary>
    /// Shares files by copying them into the outbox.
    /// </summary>
    public class ShareService : IShareService
    {
        /// <inheritdoc />
        public void Share(string[] files) => CopyToOutbox(files);

        /// <summary>
        /// Copies files into a new folder of the app data's outbox.
        /// </summary>
        /// <returns>The folder.</returns>
        internal static string CopyToOutbox(string[] files)
        {
            string folder = Directory.CreateDirectory(Path.Combine(IoC.Instance.Resolve<IPlatformService>().ApplicationDataDirectory, "Outbox", Guid.NewGuid().ToString("N"))).FullName;
            foreach (string file in files)
                File.Copy(file, Path.Combine(folder, Path.GetFileName(file)));
            Console.WriteLine($"Outbox: {folder} ({string.Join(", ", files.Select(Path.GetFileName))})");
            return folder;
        }
    }
}
