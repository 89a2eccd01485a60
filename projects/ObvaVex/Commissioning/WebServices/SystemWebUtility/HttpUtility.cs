/*
 * Parses a query string into an HttpValueCollection, after rejecting null and dropping one leading
 * question mark.
 */
using System;
using System.Collections.Specialized;

namespace ObvaVex.Commissioning.WebServices.SystemWebUtility
{
    public sealed class HttpUtility
    {
        /// <summary>
        /// Parses a query string into a <see cref="T:System.Collections.Specialized.NameValueCollection"/> using
        /// UTF-8 encoding.
        /// </summary>
        /// <returns>
        /// A <see cref="T:System.Collections.Specialized.NameValueCollection"/> of query parameters and values.
        /// </returns>
        /// <param name="query">The query string to parse.</param>
        public static HttpValueCollection ParseQueryString(string query)
        {
            if (query == null) throw new ArgumentNullException("query");
            // Only the first character is stripped, so ?a=1 becomes a=1, and an empty string is
            // passed on unchanged.
            if (query.Length > 0 && query[0] == '?') query = query.Substring(1);
            return new HttpValueCollection(query, true);
        }
    }
}
