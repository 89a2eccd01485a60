using System.IO;
using System.Xml.Serialization;
using ObvaVex.Targeting;

namespace ObvaVex.Commissioning.DataModels
{
    /// <summary>
    /// Texts by language, such as a wizard's *.sti18n file, an XML file:
    /// &lt;InternationalizationData&gt;&lt;Language Name="en"&gt;&lt;Value Name="key" Value="text" /&gt;...&lt;/Language&gt;...&lt;/InternationalizationData&gt;.
    /// </summary>
    public class InternationalizationData
    {
        /// <summary>
        /// Gets or sets the languages.
        /// </summary>
        [XmlElement("Language")]
        public LanguageData[] Languages { get; set; }

        /// <summary>
        /// Reads a file.
        /// </summary>
        public static InternationalizationData Load(string path)
        {
            using (var stream = File.OpenRead(path))
                return (InternationalizationData)new XmlSerializer(typeof(InternationalizationData)).Deserialize(stream);
        }
    }
}
