// Stand-in for the phone's file picker: the user picks the newest matching file of the app data's Download
// folder; with none there, the user cancels.
using System.IO;
using System.Linq;
using ObvaVex.Commissioning.Mobile.Services.Contracts;
using ObvaVex.Components.Services;

namespace ObvaVex.Commissioning.Mobile.Droid.Services
{
    /// <summary>
    /// Picks the newest downloaded file.
    /// </summary>
    public class FilePickerService : IFilePickerService
    {
        /// <inheritdoc />
        public string PickFile(string title, string path, string filter)
        {
            var download = new DirectoryInfo(Path.Combine(IoC.Instance.Resolve<IPlatformService>().ApplicationDataDirectory, "Download"));
            return download.Exists ? download.GetFiles(filter ?? "*").OrderByDescending(f => f.LastWriteTimeUtc).FirstOrDefault()?.FullName : null;
        }
    }
}
