/*
 * Models cloud project metadata stored as XML under a project root, with a version attribute
 * followed by guid, version and name elements in that fixed order. Save writes the current
 * instance to the given file path through XmlUtils.
 */
using System;
using ObvaVex.Utils;
using System.Xml.Serialization;

namespace ObvaVex.Data.DataModels
{
    [XmlRoot("project")]
    public class CloudProjectInfo
    {
        public const string FILE_NAME = "project-info.xml";

        private string fileVersion = null;
        [XmlAttribute("version")]
        public string FileVersion { get { return fileVersion ?? "1.0"; } set { fileVersion = value; } }
        [XmlIgnore]
        public Guid Guid = Guid.Empty;
        [XmlElement("guid", Order = 0)]
        public string GuidString { get { return Guid.ToString(); } set { Guid = Guid.Parse(value); } }
        [XmlElement("version", Order = 1)]
        public string Version;
        [XmlElement("name", Order = 2)]
        public string Name;

        public CloudProjectInfo()
        {
        }

        public void Save(string filePath)
        {
            XmlUtils.ToXml<CloudProjectInfo>(this, filePath, true, false, false);
        }
    }
}
