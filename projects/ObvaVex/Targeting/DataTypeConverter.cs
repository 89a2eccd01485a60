using System;
using System.Globalization;

namespace ObvaVex.Targeting
{
    /// <summary>
    /// Parses and validates device values written as text. Errors are returned as text, null meaning none.
    /// </summary>
    public static class DataTypeConverter
    {
        /// <summary>
        /// Parses a value of a kind.
        /// </summary>
        /// <returns>The error, or null when the text is a value of that kind.</returns>
        public static string TryParseValue(string text, DataKind kind, out ValueUnion value)
        {
            value = new ValueUnion();
            text = text?.Trim() ?? string.Empty;
            var culture = CultureInfo.InvariantCulture;
            switch (kind)
            {
                case DataKind.BOOL:
                    if (text == "1" || text.Equals(bool.TrueString, StringComparison.OrdinalIgnoreCase))
                        value.BOOL = true;
                    else if (!(text == "0" || text.Equals(bool.FalseString, StringComparison.OrdinalIgnoreCase)))
                        return $"'{text}' is not a BOOL";
                    return null;
                case DataKind.INT:
                    if (!short.TryParse(text, NumberStyles.Integer, culture, out var shortValue))
                        return $"'{text}' is not an INT";
                    value.INT = shortValue;
                    return null;
                case DataKind.DINT:
                    return int.TryParse(text, NumberStyles.Integer, culture, out value.INT) ? null : $"'{text}' is not a DINT";
                case DataKind.FLOAT:
                    return float.TryParse(text, NumberStyles.Float, culture, out value.FLOAT) ? null : $"'{text}' is not a FLOAT";
                default:
                    value.STRING = text;
                    return null;
            }
        }

        /// <summary>
        /// Checks a value against its limits.
        /// </summary>
        /// <param name="min">The lowest value as text, or null for none.</param>
        /// <param name="max">The highest value as text, or null for none.</param>
        /// <param name="capacity">The most characters of a String.</param>
        /// <returns>The error, or null when the value is within its limits.</returns>
        public static string ValidateValue(ValueUnion value, DataKind kind, string min, string max, int capacity)
        {
            if (kind == DataKind.String)
                return (value.STRING?.Length ?? 0) > capacity ? $"The text is longer than {capacity} characters" : null;
            if (kind == DataKind.BOOL)
                return null;

            double number = kind == DataKind.FLOAT ? value.FLOAT : value.INT;
            if (TryGetLimit(min, out var low) && number < low)
                return $"The value is lower than {min}";
            if (TryGetLimit(max, out var high) && number > high)
                return $"The value is higher than {max}";
            return null;
        }

        private static bool TryGetLimit(string text, out double limit)
        {
            return double.TryParse(text, NumberStyles.Float, CultureInfo.InvariantCulture, out limit);
        }
    }
}
