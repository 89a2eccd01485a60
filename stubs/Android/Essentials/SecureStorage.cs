// Stand-in for Xamarin.Essentials' secure storage: on a phone the values are encrypted with a key of the Android
// keystore, which this machine does not have; here they are kept in SecureStorage.json of the app's data, readable
// by its user alone.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text.Json;
using System.Threading.Tasks;

namespace Xamarin.Essentials
{
    /// <summary>
    /// Keeps the app's secrets by key, apart from its settings.
    /// </summary>
    public static class SecureStorage
    {
        private static readonly object syncRoot = new object();

        private static string FilePath => Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData, Environment.SpecialFolderOption.Create), "SecureStorage.json");

        /// <summary>
        /// Gets the value stored under a key; null when there is none.
        /// </summary>
        public static Task<string> GetAsync(string key)
        {
            lock (syncRoot)
                return Task.FromResult(Read().TryGetValue(key, out var value) ? value : null);
        }

        /// <summary>
        /// Stores a value under a key.
        /// </summary>
        public static Task SetAsync(string key, string value)
        {
            if (value == null)
                throw new ArgumentNullException(nameof(value));
            lock (syncRoot)
            {
                var values = Read();
                values[key] = value;
                File.WriteAllText(FilePath, JsonSerializer.Serialize(values));
                if (!OperatingSystem.IsWindows())
                    File.SetUnixFileMode(FilePath, UnixFileMode.UserRead | UnixFileMode.UserWrite);
            }
            return Task.CompletedTask;
        }

        private static Dictionary<string, string> Read() => File.Exists(FilePath) ? JsonSerializer.Deserialize<Dictionary<string, string>>(File.ReadAllText(FilePath)) : new Dictionary<string, string>();
    }
}
