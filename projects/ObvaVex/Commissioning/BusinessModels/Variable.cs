using ObvaVex.Targeting;

namespace ObvaVex.Commissioning.BusinessModels
{
    /// <summary>
    /// A named device value, as text and as read.
    /// </summary>
    public class Variable
    {
        /// <summary>
        /// Gets or sets the name.
        /// </summary>
        public string Name { get; set; }

        /// <summary>
        /// Gets or sets the description.
        /// </summary>
        public string Description { get; set; }

        /// <summary>
        /// Gets or sets the value as text.
        /// </summary>
        public string Value { get; set; }

        /// <summary>
        /// Gets or sets the value as read, if any.
        /// </summary>
        public ValueUnion? ValueUnion { get; set; }
    }
}
