using System.Collections.Generic;
using System.Globalization;

namespace ObvaVex.Targeting
{
    /// <summary>
    /// How a workspace describes one of its parameters, or a group of them (GroupName and VarLog).
    /// </summary>
    public class ParameterInfo
    {
        #region Constructors

        /// <summary>
        /// Class constructor.
        /// </summary>
        public ParameterInfo()
        {
        }

        /// <summary>
        /// Class constructor of a variable of the device's tables. Its displacement, bit, size, access,
        /// comment key and alarm code are not kept: nothing reads them.
        /// </summary>
        /// <param name="min">The lowest value; with max, no limits unless min is below max.</param>
        /// <param name="dataType">A <see cref="Targeting.DataKind"/> value.</param>
        public ParameterInfo(string name, string description, object value, long displacement, long min, long max, string uomSymbol, int decimals,
            string commentLocKey, UnitOfMeasure currentUnit, long alarmCode, long bit, long address, long dataType, long size, long access, uint attributes)
        {
            Name = name;
            Description = description;
            Value = value;
            if (min < max)
            {
                Min = min.ToString(CultureInfo.InvariantCulture);
                Max = max.ToString(CultureInfo.InvariantCulture);
            }
            UomSymbol = uomSymbol;
            Decimals = decimals;
            CurrentUnit = currentUnit;
            DataKind = (DataKind)dataType;
            Attributes = attributes;
            Address = (uint)address;
        }

        #endregion
        #region Properties

        /// <summary>
        /// Gets or sets the name.
        /// </summary>
        public string Name { get; set; }

        /// <summary>
        /// Gets or sets the description.
        /// </summary>
        public string Description { get; set; }

        /// <summary>
        /// Gets or sets where the value is in the device's memory.
        /// </summary>
        public uint Address { get; set; }

        /// <summary>
        /// Gets or sets the value.
        /// </summary>
        public object Value { get; set; }

        /// <summary>
        /// Gets or sets the data type.
        /// </summary>
        public DataKind DataKind { get; set; }

        /// <summary>
        /// Gets or sets the digits after the decimal point the value is shown with.
        /// </summary>
        public int Decimals { get; set; }

        /// <summary>
        /// Gets or sets the unit of measure the value is in.
        /// </summary>
        public UnitOfMeasure CurrentUnit { get; set; }

        /// <summary>
        /// Gets or sets the symbol of the unit of measure.
        /// </summary>
        public string UomSymbol { get; set; }

        /// <summary>
        /// Gets or sets whether the parameter can only be read.
        /// </summary>
        public bool ReadOnly { get; set; }

        /// <summary>
        /// Gets or sets the lowest value, in the invariant culture; null for none.
        /// </summary>
        public string Min { get; set; }

        /// <summary>
        /// Gets or sets the highest value, in the invariant culture; null for none.
        /// </summary>
        public string Max { get; set; }

        /// <summary>
        /// Gets or sets what the parameter is for: <see cref="DeviceDataAttributes"/> flags.
        /// </summary>
        public uint Attributes { get; set; }

        /// <summary>
        /// Gets or sets the name of a group of parameters.
        /// </summary>
        public string GroupName { get; set; }

        /// <summary>
        /// Gets or sets the variables a group logs.
        /// </summary>
        public List<ParameterInfo> VarLog { get; set; }

        #endregion
    }
}
