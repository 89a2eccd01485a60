using ObvaVex.Components.Entities;
using ObvaVex.Targeting;

namespace ObvaVex.Commissioning.BusinessModels
{
    /// <summary>
    /// A parameter of the device: its value, type, access and limits.
    /// </summary>
    public class Parameter : NotificableEntity
    {
        #region Attributes

        private string value;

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
        /// Gets or sets the value as text.
        /// </summary>
        public virtual string Value
        {
            get => value;
            set => SetProperty(ref this.value, value);
        }

        /// <summary>
        /// Gets the value of the parameter's type, or null when the text is not one.
        /// </summary>
        public ValueUnion? ValueUnion => DataTypeConverter.TryParseValue(Value, DataKind, out var parsed) == null ? parsed : (ValueUnion?)null;

        #endregion
    }
}
