using System.Collections.Generic;
using System.IO;
using System.Xml.Serialization;

namespace ObvaVex.Commissioning.DataModels
{
    /// <summary>
    /// A setup wizard: pages of texts, parameters, images and buttons. The file is XML, texts being keys
    /// of the wizard folder's *.sti18n file and paths relative to that folder:
    /// <code>
    /// &lt;Wizard&gt;
    ///   &lt;Global WizardStatus="wizard_on" StartingPage="start" /&gt;
    ///   &lt;Page ID="start" Type="List|Detail|Compare" Title="key" Description="key" Background="bg.png" Path="config.cfg"&gt;
    ///     &lt;Text Title="key" Subtitle="key" Visibility="SP1 &amp;gt; 3" /&gt;
    ///     &lt;Param Parameter="SP1" Value="5"&gt;&lt;Action Type="SetParameterValue" Param="SP1" Value="5" /&gt;&lt;/Param&gt;
    ///     &lt;Image Path="pump.png" /&gt;
    ///     &lt;Button Text="key"&gt;&lt;Action Type="GoToPage" Value="next" /&gt;&lt;/Button&gt;
    ///   &lt;/Page&gt;
    /// &lt;/Wizard&gt;
    /// </code>
    /// </summary>
    public class Wizard
    {
        /// <summary>
        /// Gets or sets the settings of the whole wizard.
        /// </summary>
        public WizardGlobal Global { get; set; } = new WizardGlobal();

        /// <summary>
        /// Gets or sets the pages.
        /// </summary>
        [XmlElement("Page")]
        public List<WizardPage> Pages { get; set; }

        /// <summary>
        /// Reads a wizard file.
        /// </summary>
        public static Wizard Load(string path)
        {
            using (var stream = File.OpenRead(path))
                return (Wizard)new XmlSerializer(typeof(Wizard)).Deserialize(stream);
        }
    }

    /// <summary>
    /// The settings of a whole wizard.
    /// </summary>
    public class WizardGlobal
    {
        /// <summary>
        /// Gets or sets the name of the BOOL parameter that is true while the wizard is to be shown.
        /// </summary>
        [XmlAttribute]
        public string WizardStatus { get; set; }

        /// <summary>
        /// Gets or sets the ID of the first page; empty for the first page listed.
        /// </summary>
        [XmlAttribute]
        public string StartingPage { get; set; }
    }
}
