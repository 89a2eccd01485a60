using ObvaVex.Targeting;

namespace ObvaVex.Commissioning.BusinessModels
{
    /// <summary>
    /// A parameter as a profile shows it; its value is the parameter's own.
    /// </summary>
    public class ProfileParameter : Parameter
    {
        #region Constructors

        /// <summary>
        /// Class constructor.
        /// </summary>
        public ProfileParameter(Parameter parameter)
        {
            Parameter = parameter;
            Name = parameter.Name;
            Description = parameter.Description;
            DataKind = parameter.DataKind;
            ReadOnly = parameter.ReadOnly;
            Min = parameter.Min;
            Max = parameter.Max;
        }

        #endregion
        #region Properties

        /// <summary>
        /// Gets the parameter shown.
        /// </summary>
        public Parameter Parameter { get; }

        /// <inheritdoc />
        public override string Value
        {
            get => Parameter.Value;
            set
            {
                if (Parameter.Value == value)
                    return;
                Parameter.Value = value;
                OnPropertyChanged();
            }
        }

        #endregion
        #region Methods

        /// <summary>
        /// Validates a property.
        /// </summary>
        /// <returns>The error, or null when the property is valid.</returns>
        public string GetPropertyError(string propertyName)
        {
            if (propertyName != nameof(Value))
                return null;
            return DataTypeConverter.TryParseValue(Value, DataKind, out var value)
                ?? DataTypeConverter.ValidateValue(value, DataKind, Min?.Value, Max?.Value, int.MaxValue);
        }

        #endregion
    }
}
