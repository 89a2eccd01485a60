using System.IO;
using ICSharpCode.SharpZipLib.Zip;

namespace ObvaVex.Utils
{
    /// <summary>
    /// Zip archive helpers.
    /// </summary>
    public static class ZipUtils
    {
        /// <summary>
        /// Adds a file to an archive under its file name.
        /// </summary>
        public static void CompressFile(ZipOutputStream zipStream, string path)
        {
            zipStream.PutNextEntry(new ZipEntry(Path.GetFileName(path)) { DateTime = File.GetLastWriteTime(path) });
            using (var file = File.OpenRead(path))
                file.CopyTo(zipStream);
            zipStream.CloseEntry();
        }
    }
}
