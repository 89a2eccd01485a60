using System;
using System.Collections.Generic;
using System.IO.Hashing;
using System.Linq;
using System.Xml.Linq;

namespace ObvaVex.Utils
{
    /// <summary>
    /// Extension methods of strings and XML elements.
    /// </summary>
    public static class Extensions
    {
        /// <summary>
        /// Determines whether a string is null or empty.
        /// </summary>
        public static bool IsNullOrEmpty(this string text) => string.IsNullOrEmpty(text);

        /// <summary>
        /// Gets the position of an item in a sequence; -1 when it is not there.
        /// </summary>
        public static int IndexOf<T>(this IEnumerable<T> items, T item)
        {
            var index = 0;
            foreach (var current in items)
            {
                if (EqualityComparer<T>.Default.Equals(current, item))
                    return index;
                index++;
            }
            return -1;
        }

        /// <summary>
        /// Gets the position of the first item that matches; -1 when none does.
        /// </summary>
        public static int IndexOf<T>(this IList<T> items, Func<T, bool> match)
        {
            for (var i = 0; i < items.Count; i++)
            {
                if (match(items[i]))
                    return i;
            }
            return -1;
        }

        /// <summary>
        /// Gets a sequence of one item.
        /// </summary>
        public static IEnumerable<T> Yield<T>(this T item)
        {
            yield return item;
        }

        /// <summary>
        /// Gets the CRC-32 of a Guid's bytes.
        /// </summary>
        public static uint CalculateCrc(this Guid guid) => Crc32.HashToUInt32(guid.ToByteArray());

        /// <summary>
        /// Gets the number that a text holds, such as 3 in "COM3"; -1 when it holds none.
        /// </summary>
        public static int ExtractNumber(this string text)
        {
            var digits = new string(text.Where(char.IsDigit).ToArray());
            return int.TryParse(digits, out var number) ? number : -1;
        }

        /// <summary>
        /// Reads the value of a child element; an enum is read by name or number. The default is returned
        /// when the element is missing or its text is not a T.
        /// </summary>
        public static T ElementValue<T>(this XElement element, string name, T defaultValue)
        {
            var text = element.Element(name)?.Value;
            if (text == null)
                return defaultValue;
            try
            {
                if (typeof(T).IsEnum)
                    return (T)Enum.Parse(typeof(T), text, true);
                return (T)Convert.ChangeType(text, typeof(T), System.Globalization.CultureInfo.InvariantCulture);
            }
            catch (Exception ex) when (ex is FormatException || ex is ArgumentException || ex is OverflowException || ex is InvalidCastException)
            {
                return defaultValue;
            }
        }
    }
}
