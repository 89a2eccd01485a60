using ObvaVex.Commissioning.Mobile.Services.Contracts;
using Xamarin.Forms;

namespace ObvaVex.Commissioning.Mobile.Services
{
    /// <summary>
    /// Reads the running app's resources.
    /// </summary>
    public class ResourcesDictionaryService : IResourcesDictionaryService
    {
        #region Methods

        /// <inheritdoc />
        /// <remarks>A colour is given as "#RRGGBB".</remarks>
        public string Get(string key)
        {
            if (Application.Current?.Resources.TryGetValue(key, out object value) != true)
                return null;
            return value is Color color ? "#" + color.ToHex().Substring(3) : value?.ToString();
        }

        #endregion
    }
}
