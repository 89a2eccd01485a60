using System.Xml.Serialization;

namespace ObvaVex.Commissioning.DataModels
{
    /// <summary>
    /// An element of a <see cref="WizardPage"/>.
    /// </summary>
    public abstract class WizardElement
    {
        /// <summary>
        /// Gets or sets the rule that shows the element: a boolean expression of parameter names; empty
        /// to always show it.
        /// </summary>
        [XmlAttribute]
        public string Visibility { get; set; }

        /// <summary>
        /// Gets or sets what a tap does.
        /// </summary>
        [XmlElement("Action")]
        public WizardAction[] Actions { get; set; }
    }

    /// <summary>
    /// A title and subtitle.
    /// </summary>
    public class WizardPageText : WizardElement
    {
        /// <summary>
        /// Gets or sets the title's text key.
        /// </summary>
        [XmlAttribute]
        public string Title { get; set; }

        /// <summary>
        /// Gets or sets the subtitle's text key.
        /// </summary>
        [XmlAttribute]
        public string Subtitle { get; set; }
    }

    /// <summary>
    /// A parameter with its value, and the value a tap sets.
    /// </summary>
    public class WizardPageParam : WizardElement
    {
        /// <summary>
        /// Gets or sets the parameter's name.
        /// </summary>
        [XmlAttribute]
        public string Parameter { get; set; }

        /// <summary>
        /// Gets or sets the value a tap sets.
        /// </summary>
        [XmlAttribute]
        public string Value { get; set; }
    }

    /// <summary>
    /// An image.
    /// </summary>
    public class WizardImage : WizardElement
    {
        /// <summary>
        /// Gets or sets the image's path.
        /// </summary>
        [XmlAttribute]
        public string Path { get; set; }
    }

    /// <summary>
    /// A button.
    /// </summary>
    public class WizardButton : WizardElement
    {
        /// <summary>
        /// Gets or sets the text key.
        /// </summary>
        [XmlAttribute]
        public string Text { get; set; }
    }
}
