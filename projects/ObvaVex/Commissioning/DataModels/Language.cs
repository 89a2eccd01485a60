using System.Collections.Generic;
using ObvaVex.Targeting;

namespace ObvaVex.Commissioning.DataModels
{
    /// <summary>
    /// The texts of one language, by key.
    /// </summary>
    public class Language
    {
        private readonly Dictionary<string, string> values = new Dictionary<string, string>();

        /// <summary>
        /// Builds the language of its data; a key given twice keeps its last text.
        /// </summary>
        public static Language Parse(LanguageData data)
        {
            var language = new Language();
            foreach (var value in data.Values ?? new LanguageValue[0])
                language.values[value.Name] = value.Value;
            return language;
        }

        /// <summary>
        /// Gets the text of a key, or null when the language has none.
        /// </summary>
        public string GetValue(string key) => values.TryGetValue(key, out var value) ? value : null;
    }
}
