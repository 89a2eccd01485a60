using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;

namespace ObvaVex.Utils
{
    /// <summary>
    /// Reads an INI file: "[section]" lines, then "key=value" lines; lines starting with ';' or '#' are
    /// comments. Sections and keys are matched without regard to case.
    /// </summary>
    public class INIFile
    {
        #region Attributes

        private readonly string path;
        private Dictionary<string, string> fields;

        #endregion
        #region Constructors

        /// <summary>
        /// Creates a reader of a file; a null path reads as an empty file.
        /// </summary>
        public INIFile(string path)
        {
            this.path = path;
        }

        #endregion
        #region Properties

        /// <summary>
        /// Gets or sets the encoding the file is read with.
        /// </summary>
        public Encoding Encoding { get; set; } = Encoding.UTF8;

        #endregion
        #region Methods

        /// <summary>
        /// Gets the value of a key in a section; an enum is read by name or number.
        /// </summary>
        /// <param name="defaultValue">The value given when the key is missing or its text is not a T.</param>
        public T GetField<T>(string section, string key, T defaultValue)
        {
            if (!Fields.TryGetValue(section + "\n" + key, out string text))
                return defaultValue;
            try
            {
                Type type = Nullable.GetUnderlyingType(typeof(T)) ?? typeof(T);
                if (type.IsEnum)
                    return (T)Enum.Parse(type, text, true);
                return (T)Convert.ChangeType(text, type, CultureInfo.InvariantCulture);
            }
            catch (Exception)
            {
                return defaultValue;
            }
        }

        /// <summary>
        /// Gets the keys and values of each section, the sections in the order of the file.
        /// </summary>
        public ILookup<string, KeyValuePair<string, string>> GetSections()
        {
            return Fields.ToLookup(f => f.Key.Split('\n')[0], f => new KeyValuePair<string, string>(f.Key.Split('\n')[1], f.Value));
        }

        /// <summary>
        /// Gets the fields, keyed by "section\nkey", reading the file the first time.
        /// </summary>
        private Dictionary<string, string> Fields
        {
            get
            {
                if (fields != null)
                    return fields;
                fields = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
                string section = string.Empty;
                foreach (string raw in path == null ? new string[0] : File.ReadAllLines(path, Encoding))
                {
                    string line = raw.Trim();
                    if (line.Length == 0 || line[0] == ';' || line[0] == '#')
                        continue;
                    if (line[0] == '[' && line.EndsWith("]"))
                        section = line.Substring(1, line.Length - 2).Trim();
                    else if (line.IndexOf('=') is int eq && eq > 0)
                        fields[section + "\n" + line.Substring(0, eq).Trim()] = line.Substring(eq + 1).Trim();
                }
                return fields;
            }
        }

        #endregion
    }
}
