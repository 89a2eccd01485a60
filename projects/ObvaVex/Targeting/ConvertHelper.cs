using System;
using System.Globalization;

namespace ObvaVex.Targeting
{
    /// <summary>
    /// Converts device values to a parameter's type and writes them as text: numbers in the invariant
    /// culture with the parameter's decimals, booleans as TRUE or FALSE.
    /// </summary>
    public static class ConvertHelper
    {
        /// <summary>
        /// Converts a value read from the device to its parameter's type.
        /// </summary>
        /// <returns>The value, or null when it is not one of that type.</returns>
        public static object ConvertValue(object value, ParameterInfo parameter)
        {
            try
            {
                var culture = CultureInfo.InvariantCulture;
                switch (parameter.DataKind)
                {
                    case DataKind.BOOL: return System.Convert.ToBoolean(value, culture);
                    case DataKind.INT: return System.Convert.ToInt16(value, culture);
                    case DataKind.DINT: return System.Convert.ToInt32(value, culture);
                    case DataKind.FLOAT: return System.Convert.ToSingle(value, culture);
                    default: return value?.ToString();
                }
            }
            catch (Exception ex) when (ex is FormatException || ex is InvalidCastException || ex is OverflowException)
            {
                return null;
            }
        }

        /// <summary>
        /// Writes a value as text.
        /// </summary>
        public static string ConvertFrom(object value, int decimals)
        {
            switch (value)
            {
                case bool flag: return flag ? "TRUE" : "FALSE";
                case string text: return Convert(text, decimals);
                case IConvertible number: return Format(number.ToDouble(CultureInfo.InvariantCulture), decimals);
                default: return value?.ToString();
            }
        }

        /// <summary>
        /// Writes a value given as text the same way; a text that is not a number is kept.
        /// </summary>
        public static string Convert(string value, int decimals)
        {
            return double.TryParse(value, NumberStyles.Float, CultureInfo.InvariantCulture, out var number) ? Format(number, decimals) : value;
        }

        private static string Format(double number, int decimals) => number.ToString("F" + decimals, CultureInfo.InvariantCulture);
    }
}
