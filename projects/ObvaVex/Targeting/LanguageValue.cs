using System.Xml.Serialization;

namespace ObvaVex.Targeting
{
    /// <summary>
    /// A text in one language, by key or parameter name.
    /// </summary>
    public class LanguageValue
    {
        /// <summary>
        /// Class constructor; XmlSerializer needs it.
        /// </summary>
        public LanguageValue()
        {
        }

        /// <summary>
        /// Class constructor.
        /// </summary>
        public LanguageValue(string name, string value)
        {
            Name = name;
            Value = value;
        }

        /// <summary>
        /// Gets or sets the key or parameter name.
        /// </summary>
        [XmlAttribute]
        public string Name { get; set; }

        /// <summary>
        /// Gets or sets the text.
        /// </summary>
        [XmlAttribute]
        public string Value { get; set; }
    }
}
