using System.Xml.Serialization;

namespace ObvaVex.Targeting
{
    /// <summary>
    /// The texts of one language: for example the descriptions of the parameters, by parameter name.
    /// </summary>
    public class LanguageData
    {
        /// <summary>
        /// Gets or sets the language's name, such as "en".
        /// </summary>
        [XmlAttribute]
        public string Name { get; set; }

        /// <summary>
        /// Gets or sets the texts.
        /// </summary>
        [XmlElement("Value")]
        public LanguageValue[] Values { get; set; }
    }
}
