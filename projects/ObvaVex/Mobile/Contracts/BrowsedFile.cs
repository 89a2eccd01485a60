using System.IO;

namespace ObvaVex.Mobile.Contracts
{
    /// <summary>
    /// A file the user picked.
    /// </summary>
    public class BrowsedFile
    {
        /// <summary>
        /// Class constructor.
        /// </summary>
        public BrowsedFile(string path)
        {
            Path = path;
        }

        /// <summary>
        /// Gets the path of the file.
        /// </summary>
        public string Path { get; }

        /// <summary>
        /// Reads the whole file.
        /// </summary>
        public byte[] ReadAllBytes() => File.ReadAllBytes(Path);
    }
}
