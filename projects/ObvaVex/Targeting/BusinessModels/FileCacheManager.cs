using System;
using System.IO;

namespace ObvaVex.Targeting.BusinessModels
{
    /// <summary>
    /// Keeps files in a folder under a key, for a number of days.
    /// </summary>
    public class FileCacheManager
    {
        private readonly string folder;
        private readonly int maxAgeDays;

        /// <summary>
        /// Class constructor.
        /// </summary>
        /// <param name="maxAgeDays">How many days a stored file is kept.</param>
        public FileCacheManager(string folder, int maxAgeDays)
        {
            this.folder = folder;
            this.maxAgeDays = maxAgeDays;
        }

        /// <summary>
        /// Gets the path of the file stored under a key; null when there is none or it is too old, in
        /// which case it is deleted.
        /// </summary>
        public string Retrieve(string key)
        {
            var path = PathOf(key);
            if (!File.Exists(path))
                return null;
            if (DateTime.Now - File.GetLastWriteTime(path) <= TimeSpan.FromDays(maxAgeDays))
                return path;
            File.Delete(path);
            return null;
        }

        /// <summary>
        /// Stores a file under a key and gets its path.
        /// </summary>
        public string Store(string key, byte[] content)
        {
            Directory.CreateDirectory(folder);
            var path = PathOf(key);
            File.WriteAllBytes(path, content);
            return path;
        }

        private string PathOf(string key)
        {
            foreach (var invalid in Path.GetInvalidFileNameChars())
                key = key.Replace(invalid, '_');
            return Path.Combine(folder, key);
        }
    }
}
