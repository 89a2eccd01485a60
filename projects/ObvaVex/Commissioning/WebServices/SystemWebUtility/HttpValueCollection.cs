using System;
using System.Collections.Specialized;

namespace ObvaVex.Commissioning.WebServices.SystemWebUtility
{
    /// <summary>
    /// The name and value pairs of a query string.
    /// </summary>
    public class HttpValueCollection : NameValueCollection
    {
        /// <summary>
        /// Parses a query string (without its leading '?') of '&amp;'-separated pairs.
        /// </summary>
        /// <param name="urlencoded">True to decode the names and values as UTF-8 URL-encoded text.</param>
        public HttpValueCollection(string query, bool urlencoded) : base(StringComparer.OrdinalIgnoreCase)
        {
            foreach (var pair in query.Split('&'))
            {
                if (pair.Length == 0)
                    continue;
                var separator = pair.IndexOf('=');
                var name = separator < 0 ? null : pair.Substring(0, separator);
                var value = separator < 0 ? pair : pair.Substring(separator + 1);
                Add(urlencoded ? Decode(name) : name, urlencoded ? Decode(value) : value);
            }
        }

        private static string Decode(string text) => text == null ? null : Uri.UnescapeDataString(text.Replace('+', ' '));
    }
}
