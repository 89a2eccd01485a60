using System;
using System.IO;
using ObvaVex.Communication;
using ObvaVex.Components.Services;

namespace ObvaVex.Targeting.BusinessModels
{
    /// <summary>
    /// Downloads a binary to a runtime target through the target's full download.
    /// </summary>
    public class SmartDownloader
    {
        #region Attributes

        private readonly byte[] binaryData;
        private readonly RuntimeTarget target;
        private readonly Func<string, LoadingOperation, CommMasterTypes.OnDownloadProcessDelegate, string, bool, bool, string> download;

        #endregion
        #region Constructors

        /// <summary>
        /// Class constructor.
        /// </summary>
        /// <param name="download">Downloads one package file: file, operation, process callback, package name, do not load the application, ask to continue; returns the error, empty on success.</param>
        public SmartDownloader(byte[] binaryData, RuntimeTarget target, Func<string, LoadingOperation, CommMasterTypes.OnDownloadProcessDelegate, string, bool, bool, string> download)
        {
            this.binaryData = binaryData;
            this.target = target;
            this.download = download;
        }

        #endregion
        #region Methods

        /// <summary>
        /// Downloads the binary as the target's application.
        /// </summary>
        /// <param name="onWarning">Receives the error of a download that failed, when given.</param>
        /// <returns>The error, empty on success.</returns>
        public string SmartDownload(LoadingOperation operation, CommMasterTypes.OnDownloadProcessDelegate onProcess, Action<string> onWarning)
        {
            var file = Path.Combine(Path.GetTempPath(), $"{target.Name}_{Guid.NewGuid():N}.bin");
            File.WriteAllBytes(file, binaryData);
            try
            {
                var result = download(file, operation, onProcess, target.Name, false, false);
                if (!string.IsNullOrEmpty(result))
                    onWarning?.Invoke(result);
                return result;
            }
            finally
            {
                File.Delete(file);
            }
        }

        #endregion
    }
}
