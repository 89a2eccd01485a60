using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Xml.Serialization;
using ObvaVex.Data.DataModels;

namespace ObvaVex.Targeting
{
    /// <summary>
    /// A firmware pack (*.pack): a zip of the packages to download to a device, each optional:
    /// boot.bin, firmware.bin and application.bin. Its pack.txt gives the boot and firmware versions as
    /// "boot=&lt;uint&gt;" and "firmware=&lt;uint&gt;" lines; with an application comes its project-info.xml
    /// (<see cref="CloudProjectInfo"/>), which gives the application's version.
    /// </summary>
    public class SmartPacket
    {
        #region Types

        /// <summary>
        /// What a pack tells of its application.
        /// </summary>
        public class CommissioningInfo
        {
            /// <summary>
            /// Class constructor.
            /// </summary>
            public CommissioningInfo(CloudProjectInfo info)
            {
                Info = info;
            }

            /// <summary>
            /// Gets the project the application was built from, with its version.
            /// </summary>
            public CloudProjectInfo Info { get; }
        }

        #endregion
        #region Attributes

        /// <summary>
        /// The name of the pack's entry that gives the versions.
        /// </summary>
        public const string InfoFileName = "pack.txt";

        private readonly Dictionary<SmartPacketBinary, SmartPacketBinaryInfo> binaries = new Dictionary<SmartPacketBinary, SmartPacketBinaryInfo>();
        private readonly CommissioningInfo commissioningInfo;

        #endregion
        #region Constructors

        /// <summary>
        /// Reads a pack.
        /// </summary>
        /// <exception cref="InvalidDataException">The data is not a pack.</exception>
        /// <exception cref="FormatException">A version is not a number.</exception>
        public SmartPacket(byte[] data)
        {
            using var zip = new ZipArchive(new MemoryStream(data), ZipArchiveMode.Read);
            var info = zip.GetEntry(InfoFileName) ?? throw new InvalidDataException($"The pack has no {InfoFileName}");
            using var reader = new StreamReader(info.Open());
            var versions = reader.ReadToEnd().Split('\n').Select(line => line.Split('=')).Where(pair => pair.Length == 2)
                .ToDictionary(pair => pair[0].Trim().ToLowerInvariant(), pair => uint.Parse(pair[1].Trim(), CultureInfo.InvariantCulture));
            foreach (SmartPacketBinary binary in Enum.GetValues(typeof(SmartPacketBinary)))
            {
                var name = binary.ToString().ToLowerInvariant();
                var entry = zip.GetEntry(name + ".bin");
                if (entry == null)
                    continue;
                using var bytes = new MemoryStream();
                using (var stream = entry.Open())
                    stream.CopyTo(bytes);
                binaries[binary] = new SmartPacketBinaryInfo(versions.TryGetValue(name, out var version) ? version : 0, bytes.ToArray());
            }
            if (ContainsApplication)
            {
                var project = zip.GetEntry(CloudProjectInfo.FILE_NAME) ?? throw new InvalidDataException($"The pack's application has no {CloudProjectInfo.FILE_NAME}");
                using var stream = project.Open();
                commissioningInfo = new CommissioningInfo((CloudProjectInfo)new XmlSerializer(typeof(CloudProjectInfo)).Deserialize(stream));
            }
        }

        #endregion
        #region Properties

        /// <summary>
        /// Gets whether the pack has a boot.
        /// </summary>
        public bool ContainsBoot => binaries.ContainsKey(SmartPacketBinary.Boot);

        /// <summary>
        /// Gets whether the pack has a firmware.
        /// </summary>
        public bool ContainsFirmware => binaries.ContainsKey(SmartPacketBinary.Firmware);

        /// <summary>
        /// Gets whether the pack has an application.
        /// </summary>
        public bool ContainsApplication => binaries.ContainsKey(SmartPacketBinary.Application);

        #endregion
        #region Methods

        /// <summary>
        /// Gets a package and its version; version 0 and no data when the pack has none.
        /// </summary>
        public SmartPacketBinaryInfo TryGetBinaryInfo(SmartPacketBinary binary) => binaries.TryGetValue(binary, out var info) ? info : default;

        /// <summary>
        /// Gets what the pack tells of its application; null when it has none.
        /// </summary>
        public CommissioningInfo TryGetCommissioningInfo() => commissioningInfo;

        #endregion
    }
}
