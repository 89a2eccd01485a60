using ObvaVex.Targeting;

namespace ObvaVex.Commissioning.BusinessModels
{
    /// <summary>
    /// A parameter as a profile shows it; its value, value read and watch are the parameter's own, and so
    /// are its change notifications.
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
            CopyDefinition(parameter);
            parameter.PropertyChanged += (sender, e) => OnPropertyChanged(e.PropertyName);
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
            set => Parameter.Value = value;
        }

        /// <inheritdoc />
        public override string OldValue
        {
            get => Parameter.OldValue;
            set => Parameter.OldValue = value;
        }

        /// <inheritdoc />
        public override Watch Watch
        {
            get => Parameter.Watch;
            set => Parameter.Watch = value;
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
                ?? DataTypeConverter.ValidateValue(value, DataKind, Min?.Value, Max?.Value, Watch?.Capacity ?? int.MaxValue);
        }

        #endregion
    }
}
