using System;
using System.IO;
using Newtonsoft.Json.Linq;
using ObvaVex.Components.Services;
using ObvaVex.Utils;

namespace ObvaVex.Commissioning.Mobile.Services
{
    /// <summary>
    /// The app's settings, kept as JSON in "Settings.json" of the app data folder. Every instance reads and
    /// writes that one file, so a value set through one is read through another.
    /// </summary>
    public class MobileSettingsService : IRegistryService
    {
        #region Attributes

        private static readonly object fileLock = new object();
        private readonly string path;

        #endregion
        #region Constructors

        /// <summary>
        /// Class constructor.
        /// </summary>
        public MobileSettingsService()
        {
            path = PathUtils.Combine(IoC.Instance.Resolve<IPlatformService>().ApplicationDataDirectory, "Settings.json");
        }

        #endregion
        #region Methods

        /// <inheritdoc />
        public bool TryGetValue<T>(string key, out T value, T defaultVal = default)
        {
            value = defaultVal;
            lock (fileLock)
            {
                JToken token = Read()[key];
                if (token == null)
                    return false;
                try
                {
                    value = token.ToObject<T>();
                    return true;
                }
                catch (Exception)
                {
                    return false;
                }
            }
        }

        /// <inheritdoc />
        public bool TryGetValue(string key, out ulong value, ulong defaultVal) => TryGetValue<ulong>(key, out value, defaultVal);

        /// <inheritdoc />
        public bool TrySetValue<T>(string key, T value)
        {
            lock (fileLock)
            {
                try
                {
                    JObject settings = Read();
                    settings[key] = value == null ? JValue.CreateNull() : JToken.FromObject(value);
                    Directory.CreateDirectory(Path.GetDirectoryName(path));
                    // Written whole to a new file that then takes the old one's place, so a stop halfway
                    // loses no setting.
                    File.WriteAllText(path + ".new", settings.ToString());
                    File.Move(path + ".new", path, true);
                    return true;
                }
                catch (Exception)
                {
                    return false;
                }
            }
        }

        /// <summary>
        /// Reads every setting; none when the file is not there yet.
        /// </summary>
        private JObject Read() => File.Exists(path) ? JObject.Parse(File.ReadAllText(path)) : new JObject();

        #endregion
    }
}
