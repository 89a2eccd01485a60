using System.Xml.Serialization;

namespace ObvaVex.Commissioning.DataModels
{
    /// <summary>
    /// A page of a <see cref="Wizard"/>.
    /// </summary>
    public class WizardPage
    {
        /// <summary>
        /// Gets or sets the ID.
        /// </summary>
        [XmlAttribute]
        public string ID { get; set; }

        /// <summary>
        /// Gets or sets the kind of page.
        /// </summary>
        [XmlAttribute]
        public PageType Type { get; set; }

        /// <summary>
        /// Gets or sets the title's text key.
        /// </summary>
        [XmlAttribute]
        public string Title { get; set; }

        /// <summary>
        /// Gets or sets the description's text key.
        /// </summary>
        [XmlAttribute]
        public string Description { get; set; }

        /// <summary>
        /// Gets or sets the background image's path.
        /// </summary>
        [XmlAttribute]
        public string Background { get; set; }

        /// <summary>
        /// Gets or sets the path of the saved configuration a compare page compares.
        /// </summary>
        [XmlAttribute]
        public string Path { get; set; }

        /// <summary>
        /// Gets or sets the texts, parameters and images.
        /// </summary>
        [XmlElement("Text", typeof(WizardPageText))]
        [XmlElement("Param", typeof(WizardPageParam))]
        [XmlElement("Image", typeof(WizardImage))]
        public WizardElement[] Elements { get; set; }

        /// <summary>
        /// Gets or sets the buttons.
        /// </summary>
        [XmlElement("Button")]
        public WizardButton[] Buttons { get; set; }
    }

    /// <summary>
    /// The kinds of wizard page.
    /// </summary>
    public enum PageType
    {
        /// <summary>
        /// A list of its elements.
        /// </summary>
        List,

        /// <summary>
        /// An image with its elements.
        /// </summary>
        Detail,

        /// <summary>
        /// The differences between a saved configuration and the device's values.
        /// </summary>
        Compare,
    }
}
