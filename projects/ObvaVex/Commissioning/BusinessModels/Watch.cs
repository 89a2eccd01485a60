using System;
using ObvaVex.Components.Entities;
using ObvaVex.Targeting;

namespace ObvaVex.Commissioning.BusinessModels
{
    /// <summary>
    /// Reads a parameter's value from the device and notifies each new value.
    /// </summary>
    public class Watch : NotificableEntity
    {
        #region Attributes

        private readonly Func<ValueUnion?> read;
        private ValueUnion? value;

        #endregion
        #region Constructors

        /// <summary>
        /// Class constructor.
        /// </summary>
        /// <param name="capacity">The most characters of a String value.</param>
        /// <param name="read">Reads the value from the device, null when it fails; null to keep the value set.</param>
        public Watch(int capacity, Func<ValueUnion?> read = null)
        {
            Capacity = capacity;
            this.read = read;
        }

        #endregion
        #region Properties

        /// <summary>
        /// Gets the most characters of a String value.
        /// </summary>
        public int Capacity { get; }

        /// <summary>
        /// Gets or sets the value last read, if any; a change is notified.
        /// </summary>
        public ValueUnion? Value
        {
            get => value;
            set => SetProperty(ref this.value, value);
        }

        #endregion
        #region Methods

        /// <summary>
        /// Reads the value from the device, or gives the value set when there is no device read.
        /// </summary>
        /// <returns>True when a value was read.</returns>
        public bool Read(out ValueUnion? value)
        {
            value = read != null ? read() : Value;
            if (value.HasValue)
                Value = value;
            return value.HasValue;
        }

        #endregion
    }
}
