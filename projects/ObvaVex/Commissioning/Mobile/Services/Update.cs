using System.Xml.Serialization;

namespace ObvaVex.Commissioning.Mobile.Services
{
    /// <summary>
    /// The firmware update a package offers (Firmware/update.xml): the pack file, the profiles it applies
    /// to (none: all) and its release notes per language.
    /// </summary>
    [XmlRoot("update")]
    public class Update
    {
        /// <summary>
        /// Gets or sets the pack's file name.
        /// </summary>
        [XmlElement("file")]
        public string File { get; set; }

        /// <summary>
        /// Gets or sets the names of the profiles the update applies to.
        /// </summary>
        [XmlArray("profiles"), XmlArrayItem("profile")]
        public string[] Profiles { get; set; }

        /// <summary>
        /// Gets or sets the release notes.
        /// </summary>
        [XmlArray("releaseNotes"), XmlArrayItem("releaseNote")]
        public ReleaseNote[] ReleaseNotes { get; set; }

        /// <summary>
        /// A release note in one language.
        /// </summary>
        public class ReleaseNote
        {
            /// <summary>
            /// Gets or sets the culture name, such as en-US.
            /// </summary>
            [XmlAttribute("language")]
            public string Language { get; set; }

            /// <summary>
            /// Gets or sets the text.
            /// </summary>
            [XmlText]
            public string Note { get; set; }
        }
    }
}
