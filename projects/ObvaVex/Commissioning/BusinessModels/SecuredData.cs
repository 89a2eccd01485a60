using System;
using System.IO;
using System.Security.Cryptography;
using System.Text;
using System.Xml.Serialization;
using ObvaVex.Utils;

namespace ObvaVex.Commissioning.BusinessModels
{
    /// <summary>
    /// A file of data kept with its checksum, so that a changed or damaged file is refused. The file is
    /// XML: a SecuredDataOf{T} root holding Data (the T) and Hash (Base64 SHA-256 of the Data's XML).
    /// </summary>
    public class SecuredData<T> where T : class
    {
        #region Properties

        /// <summary>
        /// Gets or sets the data.
        /// </summary>
        public T Data { get; set; }

        /// <summary>
        /// Gets or sets the checksum of the data.
        /// </summary>
        public string Hash { get; set; }

        #endregion
        #region Methods

        /// <summary>
        /// Reads the data of a file.
        /// </summary>
        /// <exception cref="InvalidDataException">The data does not match its checksum.</exception>
        public static T Load(string path)
        {
            SecuredData<T> file;
            using (var stream = File.OpenRead(path))
                file = (SecuredData<T>)new XmlSerializer(typeof(SecuredData<T>)).Deserialize(stream);
            if (file.Hash != ComputeHash(file.Data))
                throw new InvalidDataException($"{Path.GetFileName(path)} was changed or is damaged");
            return file.Data;
        }

        /// <summary>
        /// Writes data to a file with its checksum.
        /// </summary>
        public static void Save(T data, string path)
        {
            XmlUtils.ToXml(new SecuredData<T> { Data = data, Hash = ComputeHash(data) }, path, true, false, true);
        }

        private static string ComputeHash(T data)
        {
            using var writer = new StringWriter();
            new XmlSerializer(typeof(T)).Serialize(writer, data);
            return Convert.ToBase64String(SHA256.HashData(Encoding.UTF8.GetBytes(writer.ToString())));
        }

        #endregion
    }
}
