using System;
using System.IO;
using System.Text;
using System.Xml;
using System.Xml.Serialization;

namespace ObvaVex.Utils
{
    /// <summary>
    /// Reads and writes objects as XML files.
    /// </summary>
    public static class XmlUtils
    {
        /// <summary>
        /// Writes an object to an XML file, creating its folder.
        /// </summary>
        /// <param name="indent">True to indent the elements.</param>
        /// <param name="omitXmlDeclaration">True to leave out the XML declaration.</param>
        /// <param name="omitNamespaces">True to leave out the xsi and xsd namespace declarations.</param>
        public static void ToXml<T>(T value, string path, bool indent, bool omitXmlDeclaration, bool omitNamespaces)
        {
            var folder = Path.GetDirectoryName(Path.GetFullPath(path));
            Directory.CreateDirectory(folder);
            var settings = new XmlWriterSettings { Indent = indent, OmitXmlDeclaration = omitXmlDeclaration, Encoding = new UTF8Encoding(false) };
            using (var writer = XmlWriter.Create(path, settings))
            {
                var namespaces = omitNamespaces ? new XmlSerializerNamespaces(new[] { XmlQualifiedName.Empty }) : null;
                new XmlSerializer(typeof(T)).Serialize(writer, value, namespaces);
            }
        }

        /// <summary>
        /// Reads an object from an XML file; null when the file is missing or does not hold a T.
        /// </summary>
        public static T FromXml<T>(string path) where T : class
        {
            try
            {
                using (var stream = File.OpenRead(path))
                    return (T)new XmlSerializer(typeof(T)).Deserialize(stream);
            }
            catch (Exception)
            {
                return null;
            }
        }
    }
}
