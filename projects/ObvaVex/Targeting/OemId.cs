using System.Globalization;

namespace ObvaVex.Targeting
{
    /// <summary>
    /// The OEM id of a controller's OEM info.
    /// </summary>
    public struct OemId
    {
        #region Constructors

        /// <summary>
        /// Initializes the id with its value.
        /// </summary>
        public OemId(uint value) => Value = value;

        #endregion
        #region Properties

        /// <summary>
        /// Gets the value.
        /// </summary>
        public uint Value { get; }

        #endregion
        #region Methods

        /// <summary>
        /// Gets whether the id is set: neither 0 nor erased flash (0xFFFFFFFF).
        /// </summary>
        public bool IsValid() => Value != 0 && Value != uint.MaxValue;

        /// <inheritdoc />
        public override string ToString() => Value.ToString(CultureInfo.InvariantCulture);

        #endregion
    }
}
