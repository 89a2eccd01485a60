// Stand-in for Mono.Android's Android.OS.Bundle and Android.Runtime.ResourceIdManager.
using System.Collections.Generic;
using System.Globalization;
using System.Linq;

namespace Android.OS
{
    /// <summary>
    /// A set of values by key.
    /// </summary>
    public class Bundle
    {
        private readonly Dictionary<string, object> values = new Dictionary<string, object>();

        /// <summary>
        /// Gets the values by key.
        /// </summary>
        public IReadOnlyDictionary<string, object> Values => values;

        public void PutString(string key, string value) => values[key] = value;

        public void PutLong(string key, long value) => values[key] = value;

        public void PutDouble(string key, double value) => values[key] = value;

        /// <inheritdoc />
        public override string ToString() => string.Join(" ", values.Select(v => $"{v.Key}={System.Convert.ToString(v.Value, CultureInfo.InvariantCulture)}"));
    }
}

namespace Android.Runtime
{
    /// <summary>
    /// Fixes up the resource ids of the app's Resource class; the ids here are those the build generated.
    /// </summary>
    public static class ResourceIdManager
    {
        public static void UpdateIdValues()
        {
        }
    }
}
