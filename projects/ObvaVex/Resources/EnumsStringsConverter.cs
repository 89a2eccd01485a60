using System;
using System.ComponentModel;
using System.Globalization;

namespace ObvaVex.Resources
{
    /// <summary>
    /// Converts enum members to their display names, read from EnumsStrings under "Enum_Member"; a member
    /// with no entry keeps its own name.
    /// </summary>
    public class EnumsStringsConverter : EnumConverter
    {
        /// <summary>
        /// Class constructor.
        /// </summary>
        public EnumsStringsConverter(Type type) : base(type)
        {
        }

        /// <inheritdoc />
        public override object ConvertTo(ITypeDescriptorContext context, CultureInfo culture, object value, Type destinationType)
        {
            if (destinationType == typeof(string) && value != null && value.GetType() == EnumType)
                return EnumsStrings.ResourceManager.GetString($"{EnumType.Name}_{value}", culture) ?? value.ToString();
            return base.ConvertTo(context, culture, value, destinationType);
        }
    }
}
