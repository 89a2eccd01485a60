using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text;
using CsvHelper;
using CsvHelper.Configuration;

namespace ObvaVex.Utils
{
    /// <summary>
    /// Writes records as CSV.
    /// </summary>
    public static class CsvUtils
    {
        /// <summary>
        /// Gets the configuration the program writes CSV with: invariant culture, comma separated, with a header.
        /// </summary>
        public static CsvConfiguration GetDefaultConfiguration()
        {
            return new CsvConfiguration(CultureInfo.InvariantCulture);
        }

        /// <summary>
        /// Writes records as CSV text.
        /// </summary>
        public static string ToCsv<T>(IEnumerable<T> records, CsvConfiguration configuration)
        {
            using (var writer = new StringWriter())
            {
                using (var csv = new CsvWriter(writer, configuration))
                    csv.WriteRecords(records);
                return writer.ToString();
            }
        }

        /// <summary>
        /// Writes records as a CSV file.
        /// </summary>
        public static void ToCsv<T>(IEnumerable<T> records, string path, CsvConfiguration configuration)
        {
            File.WriteAllText(path, ToCsv(records, configuration), new UTF8Encoding(false));
        }

        /// <summary>
        /// Writes records as UTF-8 CSV, with a header, to a stream that stays open.
        /// </summary>
        public static void ToCsv<T>(IEnumerable<T> records, Stream stream)
        {
            using (var writer = new StreamWriter(stream, new UTF8Encoding(false), 4096, leaveOpen: true))
            using (var csv = new CsvWriter(writer, GetDefaultConfiguration()))
            {
                csv.WriteRecords(records);
                csv.Flush();
            }
        }
    }
}
