/*
 * Unit checks of small data helpers that need no device: CloudProjectInfo saved as XML, the
 * display names a TypeConverter gives ModbusKind, and HttpUtility's query string parsing. Each
 * test builds its input in place and reads the result back with standard library calls.
 */
using System;
using System.ComponentModel;
using System.IO;
using System.Xml.Linq;
using ObvaVex.Commissioning.WebServices.SystemWebUtility;
using ObvaVex.Data.DataModels;
using ObvaVex.Data.Enums;
using Xunit;

namespace ObvaVex.Tests
{
    public class DataTests
    {
        [Fact]
        public void CloudProjectInfoSaveWritesTheProjectInfoFile()
        {
            // The test never creates this folder, so Save must create any missing directories on
            // the path.
            var folder = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString());
            var path = Path.Combine(folder, CloudProjectInfo.FILE_NAME);
            var info = new CloudProjectInfo { Guid = Guid.NewGuid(), Version = "1.2", Name = "Plant" };

            info.Save(path);

            var project = XDocument.Load(path).Root;
            Assert.Equal("project", project.Name.LocalName);
            // The root's version attribute is the file format's "1.0", separate from the project's
            // own "1.2" held in the version element.
            Assert.Equal("1.0", project.Attribute("version").Value);
            Assert.Equal(info.Guid.ToString(), project.Element("guid").Value);
            Assert.Equal("1.2", project.Element("version").Value);
            Assert.Equal("Plant", project.Element("name").Value);
            Directory.Delete(folder, true);
        }

        [Fact]
        public void ModbusKindShowsItsDisplayNames()
        {
            var converter = TypeDescriptor.GetConverter(typeof(ModbusKind));

            Assert.Equal("Holding register", converter.ConvertToString(ModbusKind.HoldingRegister));
            Assert.Equal("Coil status", converter.ConvertToString(ModbusKind.CoilStatus));
        }

        [Fact]
        public void ParseQueryStringDecodesThePairs()
        {
            // Covers both space encodings: %20 and '+' both decode to a space, and %C3%A9 is the
            // UTF-8 pair for é, so text becomes "a bé c". The leading '?' is not part of the first
            // key. The empty value comes back as an empty string, not null.
            var values = HttpUtility.ParseQueryString("?name=FZN&text=a%20b%C3%A9+c&empty=");

            Assert.Equal("FZN", values["name"]);
            Assert.Equal("a bé c", values["text"]);
            Assert.Equal(string.Empty, values["empty"]);
            Assert.Empty(HttpUtility.ParseQueryString(string.Empty));
            // Null input throws ArgumentNullException rather than giving an empty collection.
            Assert.Throws<ArgumentNullException>(() => HttpUtility.ParseQueryString(null));
        }
    }
}
