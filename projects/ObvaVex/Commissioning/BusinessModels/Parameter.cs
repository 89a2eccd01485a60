using System.Collections.Generic;
using System.ComponentModel;
using System.Globalization;
using System.Text.RegularExpressions;
using ObvaVex.Components.Entities;
using ObvaVex.Targeting;

namespace ObvaVex.Commissioning.BusinessModels
{
    /// <summary>
    /// A parameter of the device: its value, type, access and limits. When it has a <see cref="Watch"/>,
    /// each value the watch reads becomes its value.
    /// </summary>
    public class Parameter : NotificableEntity
    {
        #region Attributes

        private string value;
        private Watch watch;

        #endregion
        #region Constructors

        /// <summary>
        /// Class constructor of a parameter defined by its subclass.
        /// </summary>
        protected Parameter()
        {
        }

        /// <summary>
        /// Class constructor: a parameter as a workspace defines it, its value as the value read.
        /// </summary>
        public Parameter(ParameterData data)
        {
            CopyDefinition(data);
            Watch = data.Watch;
            Value = OldValue = data.Value;
        }

        #endregion
        #region Properties

        /// <summary>
        /// Gets or sets the name.
        /// </summary>
        public string Name { get; set; }

        /// <summary>
        /// Gets the name to sort by: the name with its numbers padded, so that "P2" comes before "P10".
        /// </summary>
        public string SortableName => Regex.Replace(Name ?? string.Empty, @"\d+", m => m.Value.PadLeft(10, '0'));

        /// <summary>
        /// Gets or sets the description.
        /// </summary>
        public string Description { get; set; }

        /// <summary>
        /// Gets or sets the data type.
        /// </summary>
        public DataKind DataKind { get; set; }

        /// <summary>
        /// Gets the data type's name.
        /// </summary>
        public string DataType => DataKind.ToString();

        /// <summary>
        /// Gets or sets whether the parameter can only be read.
        /// </summary>
        public bool ReadOnly { get; set; }

        /// <summary>
        /// Gets or sets the lowest value, if any.
        /// </summary>
        public Variable Min { get; set; }

        /// <summary>
        /// Gets or sets the highest value, if any.
        /// </summary>
        public Variable Max { get; set; }

        /// <summary>
        /// Gets or sets the unit of measure, if any.
        /// </summary>
        public UnitOfMeasure Unit { get; set; }

        /// <summary>
        /// Gets the symbol of the unit of measure, or null.
        /// </summary>
        public string UoMSymbol => Unit?.Symbol;

        /// <summary>
        /// Gets or sets the names of the values of a multistate parameter, by value text; null for none.
        /// </summary>
        public Dictionary<string, string> States { get; set; }

        /// <summary>
        /// Gets the value's name when the parameter names its values, otherwise the value.
        /// </summary>
        public string MultistateValue => Value != null && States != null && States.TryGetValue(Value, out var state) ? state : Value;

        /// <summary>
        /// Gets or sets what the parameter is for.
        /// </summary>
        public List<ParameterAttributes> Attributes { get; set; } = new List<ParameterAttributes>();

        /// <summary>
        /// Gets or sets the watch that reads the value from the device; null when it is not read.
        /// </summary>
        public virtual Watch Watch
        {
            get => watch;
            set
            {
                if (watch != null)
                    watch.PropertyChanged -= Watch_PropertyChanged;
                watch = value;
                if (watch != null)
                    watch.PropertyChanged += Watch_PropertyChanged;
            }
        }

        /// <summary>
        /// Gets or sets the value as text.
        /// </summary>
        public virtual string Value
        {
            get => value;
            set => SetProperty(ref this.value, value);
        }

        /// <summary>
        /// Gets or sets the value as last read or loaded, before any change.
        /// </summary>
        public virtual string OldValue { get; set; }

        /// <summary>
        /// Gets whether the value was changed since it was read or loaded.
        /// </summary>
        public bool IsModified => Value != OldValue;

        /// <summary>
        /// Gets the value of the parameter's type, or null when the text is not one.
        /// </summary>
        public ValueUnion? ValueUnion => DataTypeConverter.TryParseValue(Value, DataKind, out var parsed) == null ? parsed : null;

        #endregion
        #region Methods

        /// <summary>
        /// Determines whether the parameter has an attribute.
        /// </summary>
        public bool HasAttribute(ParameterAttributes attribute) => Attributes.Contains(attribute);

        /// <summary>
        /// Writes a value of the parameter's type as text: TRUE or FALSE, or the number or text in the
        /// invariant culture; empty for none.
        /// </summary>
        public string ConvertAndFormatValue(ValueUnion? value)
        {
            if (value == null)
                return string.Empty;
            var v = value.Value;
            switch (DataKind)
            {
                case DataKind.BOOL:
                    return v.BOOL ? "TRUE" : "FALSE";
                case DataKind.INT:
                case DataKind.DINT:
                    return v.INT.ToString(CultureInfo.InvariantCulture);
                case DataKind.FLOAT:
                    return v.FLOAT.ToString(CultureInfo.InvariantCulture);
                default:
                    return v.STRING;
            }
        }

        /// <summary>
        /// Takes another parameter's definition: name, description, type, access, limits, unit, states and
        /// attributes.
        /// </summary>
        protected void CopyDefinition(Parameter source)
        {
            Name = source.Name;
            Description = source.Description;
            DataKind = source.DataKind;
            ReadOnly = source.ReadOnly;
            Min = source.Min;
            Max = source.Max;
            Unit = source.Unit;
            States = source.States;
            Attributes = new List<ParameterAttributes>(source.Attributes);
        }

        /// <summary>
        /// Takes the value the watch read as the value read.
        /// </summary>
        private void Watch_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName != nameof(BusinessModels.Watch.Value))
                return;
            var text = ConvertAndFormatValue(watch.Value);
            OldValue = text;
            Value = text;
        }

        #endregion
    }
}
