/*
 * Tests RuntimeTarget against the simulated controller: connecting and disconnecting, reading
 * device info, downloading, checking compatibility, dumping, cached block uploads, saving settings
 * to XML and detecting devices. Each test builds its input with BlockFile, which writes CCBlock
 * files to the test host's data folder, and then drives a RuntimeTarget with its dialogs hidden.
 * The constructor resets every simulated controller, so each test starts from a clean device.
 * SimulatedController.Default answers the plain simulator target, and ForPort(4200) answers a
 * target whose HostPort is 4200.
 */
using System;
using System.IO;
using System.IO.Compression;
using System.IO.Hashing;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using ObvaVex.Communication;
using ObvaVex.Components.Services;
using ObvaVex.Targeting.BusinessModels;
using ObvaVex.Targeting.Resources;
using Xunit;
using Zalmerio.CCFile;

namespace ObvaVex.Tests
{
    public class RuntimeTargetTests
    {
        public RuntimeTargetTests()
        {
            // xUnit builds a new instance for every test, so this start and reset run before each
            // test and no device state carries over between tests.
            TestHost.Start();
            SimulatedController.ResetAll();
        }

        /// <summary>
        /// HideUserInterface keeps the target from opening dialogs, so any question it would ask
        /// stays unanswered.
        /// </summary>
        private static RuntimeTarget Simulator() => new RuntimeTarget("PC-Simulator") { HideUserInterface = true };

        /// <summary>
        /// Writes the given blocks to a binary CC file with a random unique name under
        /// TestHost.AppData and returns its path, so parallel or repeated runs never share a file.
        /// </summary>
        private static string BlockFile(params CCBlock[] blocks)
        {
            var manager = new CCFileManager();
            manager.Init();
            foreach (var block in blocks)
                manager.AddBlock(block);
            manager.FileName = Path.Combine(TestHost.AppData, Guid.NewGuid().ToString("N") + ".bin");
            // An empty result from SaveFile means the save worked; any other text fails the test
            // here, before a broken file can be used.
            Assert.Equal(string.Empty, manager.SaveFile(OutputType.Binary));
            return manager.FileName;
        }

        /// <summary>
        /// Packs each size as four bytes in the machine's byte order, so five sizes give a 20-byte
        /// block payload.
        /// </summary>
        private static byte[] Sizes(params uint[] sizes) => sizes.SelectMany(BitConverter.GetBytes).ToArray();

        [Fact]
        public void ConnectsToAndDisconnectsFromTheSimulator()
        {
            var target = Simulator();
            Assert.True(target.IsDefault);

            Assert.True(target.Connect());
            Assert.True(target.OnLine);
            Assert.True(target.IsSimulator);
            Assert.True(target.Disconnect());
            Assert.False(target.OnLine);

            // A host made only of blanks must fail to connect, leave the target offline and set a
            // ConnectionError instead of throwing.
            var blank = Simulator();
            blank.HostIP = "  ";
            Assert.False(blank.Connect());
            Assert.False(blank.OnLine);
            Assert.False(string.IsNullOrEmpty(blank.ConnectionError));
        }

        [Fact]
        public void ShowsTheDeviceInfoOnlyWhenConnected()
        {
            var controller = SimulatedController.Default;
            controller.CommissioningData[CommMasterTypes.CommissioningCrcInfo.CrcTypes.StcCrc] = new byte[] { 1, 2, 3 };
            var target = Simulator();
            // Before connecting, the device-derived fields read "N/A" even though the simulator
            // already holds commissioning data.
            Assert.Equal("N/A", target.StcGeometry);
            Assert.Equal("N/A", target.ContainerSize);

            Assert.True(target.Connect());

            Assert.Equal("Simulator", target.DevFamily);
            Assert.Equal("1.0.0", target.DevFwVer);
            Assert.Equal("v.1.0.0", target.DevFormattedOsVer);
            Assert.Equal(16, target.DevUniqueID.Length);
            // StcGeometry is "0x" followed by the CRC-32 of the stored STC commissioning bytes,
            // written as eight uppercase hex digits.
            Assert.Equal("0x" + Crc32.HashToUInt32(new byte[] { 1, 2, 3 }).ToString("X8"), target.StcGeometry);
            // No profiles CRC was stored, so that field still reads "N/A" after connecting.
            Assert.Equal("N/A", target.ProfilesCrc);
            Assert.Equal("N/A", target.ContainerSize);
            target.Disconnect();
        }

        [Fact]
        public void SmartDownloadStoresTheApplication()
        {
            var application = File.ReadAllBytes(BlockFile(new CCBlock(953, 9, Guid.NewGuid().ToByteArray()), new CCBlock(1, 1, new byte[3000])));
            var target = Simulator();
            Assert.True(target.Connect());
            var operation = new LoadingOperation("Download", "", 0, -1);

            // An empty string from FullDownloadSmart means success; the simulator must then hold
            // exactly these bytes and run them.
            Assert.Equal(string.Empty, target.FullDownloadSmart(application, operation));

            Assert.Equal(application, SimulatedController.Default.Application);
            Assert.True(SimulatedController.Default.ApplicationRunning);
            // KiB is found by integer division, so a 3000-byte application would read "3000 Bytes
            // (2 KiB)".
            Assert.Equal($"{application.Length} Bytes ({application.Length / 1024} KiB)", target.ContainerSize);
            target.Disconnect();
        }

        [Fact]
        public void CompatibilityCheckWeighsTheDeviceSizes()
        {
            var controller = SimulatedController.ForPort(4200);
            // BoardSizeID 2 is expected to read as "Large" and family 1 as "Controller".
            controller.DeviceID = new CommMasterTypes.DeviceID { DevFamilyID = 1, DevModelID = 1, BoardSizeID = 2, ID = 7 };
            var target = new RuntimeTarget("Line 1") { HideUserInterface = true, HostPort = 4200 };
            Assert.True(target.Connect());
            Assert.Equal("Controller", target.DevFamily);
            Assert.Equal("Large", target.HardwareDevSize);
            // The second of the five sizes is the one reported as "Input". In fits it is 100, and
            // in tooLarge it is raised to 8192, which exceeds the large device.
            var fits = BlockFile(new CCBlock(957, 1, Sizes(1000, 100, 100, 100, 100)));
            var tooLarge = BlockFile(new CCBlock(957, 1, Sizes(1000, 8192, 100, 100, 100)));

            // Without askToContinue a mismatch is severe and gives the fixed TargetNotSuitable
            // text. With askToContinue it is not severe, and the message becomes a question
            // listing the sizes that are too big.
            Assert.True(target.CheckDeviceCompatibility(fits, out var severe, out var message));
            Assert.False(severe);
            Assert.False(target.CheckDeviceCompatibility(tooLarge, out severe, out message));
            Assert.True(severe);
            Assert.Equal(TargetingStrings.TargetNotSuitable, message);
            Assert.False(target.CheckDeviceCompatibility(tooLarge, out severe, out message, askToContinue: true));
            Assert.False(severe);
            // The question tells which sizes exceed the device's.
            Assert.StartsWith("Input: 8192 > ", message);
            Assert.EndsWith(Environment.NewLine + TargetingStrings.Continueanyway, message);
            // Unanswered, as with the dialogs hidden, the question stops the download.
            Assert.Equal(message, target.FullDownload(tooLarge, askToContinue: true));
            // The refused download must leave the device with no application at all.
            Assert.Null(controller.Application);
            target.Disconnect();
        }

        [Fact]
        public async Task DumpWritesTheApplicationWithTheDeviceVersions()
        {
            var controller = SimulatedController.Default;
            controller.Versions = new CommMasterTypes.DevVer { Firmware = 0x02000001, Bootloader = 0x01020003, OS = 0x03000000 };
            // Preloads the device with an application whose block (6,1) holds four zero bytes, so
            // the dump must overwrite them.
            controller.StoreApplication(File.ReadAllBytes(BlockFile(new CCBlock(1, 1, new byte[] { 9 }), new CCBlock(6, 1, new byte[4]))), true);
            var target = Simulator();
            Assert.True(target.Connect());
            var dump = Path.Combine(TestHost.AppData, "dump.bin");

            await target.DumpAsync(dump);

            var file = new CCFileManager();
            file.Init();
            file.ReadFile(dump);
            Assert.Equal(new byte[] { 9 }, file.GetBlock(1, 1).Data);
            // The dump replaces block (6,1) with the device's OS version and adds block (177,1)
            // with its bootloader version, each as a 4-byte value.
            Assert.Equal(BitConverter.GetBytes(0x03000000u), file.GetBlock(6, 1).Data);
            Assert.Equal(BitConverter.GetBytes(0x01020003u), file.GetBlock(177, 1).Data);
            target.Disconnect();
        }

        [Fact]
        public void UploadedBlocksAreServedFromTheCache()
        {
            // Gives 5000 bytes cycling through 0 to 6, which compress well.
            var payload = Enumerable.Range(0, 5000).Select(i => (byte)(i % 7)).ToArray();
            byte[] deflated;
            using (var buffer = new MemoryStream())
            {
                // leaveOpen keeps the buffer usable. Disposing the DeflateStream before ToArray
                // flushes its last compressed bytes into the buffer.
                using (var deflate = new DeflateStream(buffer, CompressionLevel.Optimal, true))
                    deflate.Write(payload, 0, payload.Length);
                deflated = buffer.ToArray();
            }
            // Builds a block as the tag "CMPZ", a 16-byte GUID, the compressed length, the plain
            // length and the CRC-32 of the plain payload (each a 4-byte uint), 8 zero bytes, and
            // then the deflated data.
            var block = "CMPZ"u8.ToArray().Concat(Guid.NewGuid().ToByteArray()).Concat(BitConverter.GetBytes((uint)deflated.Length))
                .Concat(BitConverter.GetBytes((uint)payload.Length)).Concat(BitConverter.GetBytes(Crc32.HashToUInt32(payload))).Concat(new byte[8]).Concat(deflated).ToArray();
            SimulatedController.Default.Blocks[(950, 3)] = block;
            var target = Simulator();
            Assert.True(target.Connect());

            // The target uploads block (950,3), inflates it and returns the path of a file under
            // AppData that holds the plain payload.
            var path = target.GetOrUploadBlock(950, 3, ".bin");
            Assert.Equal(payload, File.ReadAllBytes(path));
            Assert.StartsWith(Path.Combine(TestHost.AppData), path);

            // The device's payload changes behind the same header: the cached file is served, not uploaded again.
            block[CompressionHeader.Size] ^= 0xFF;
            Assert.Equal(path, target.GetOrUploadBlock(950, 3, ".bin"));
            Assert.Equal(payload, File.ReadAllBytes(path));
            target.Disconnect();
        }

        [Fact]
        public void SettingsAreSavedToXmlAndLoadedBackAndReset()
        {
            var target = Simulator();
            target.CommunicationType = CommMasterTypes.CommTypes.Serial;
            target.HostIP = "plc.example";
            target.HostPort = 5000;
            // Node 250 is expected to come back as 248 after the XML round trip.
            target.SerialModbusNode = 250;
            target.SerialBaudrate = (CommMasterTypes.Baudrates)Enum.GetValues(typeof(CommMasterTypes.Baudrates)).GetValue(0);
            target.PasswordBinary = "secret";

            var saved = target.SaveToXml();
            // The password must not appear as plain text in the saved XML, yet LoadFromXml must
            // restore it.
            Assert.DoesNotContain("secret", saved.ToString());
            var loaded = new RuntimeTarget("Other");
            loaded.LoadFromXml(saved);

            Assert.Equal("PC-Simulator", loaded.Name);
            Assert.Equal(CommMasterTypes.CommTypes.Serial, loaded.CommunicationType);
            Assert.Equal("plc.example", loaded.HostIP);
            Assert.Equal(5000, loaded.HostPort);
            Assert.Equal(248, loaded.SerialModbusNode);
            Assert.Equal(target.SerialBaudrate, loaded.SerialBaudrate);
            Assert.Equal("secret", loaded.PasswordBinary);

            // Reset brings the host, port, Modbus node, baud rate and parity back to the
            // RuntimeTarget defaults.
            loaded.Reset();
            Assert.Equal(RuntimeTarget.DefaultHostName, loaded.HostIP);
            Assert.Equal(RuntimeTarget.DefaultHostPort, loaded.HostPort);
            Assert.Equal(RuntimeTarget.DefaultSerialModbusNode, loaded.SerialModbusNode);
            Assert.Equal(RuntimeTarget.DefaultSerialBaudrate, loaded.SerialBaudrate);
            Assert.Equal(RuntimeTarget.DefaultSerialParity, loaded.SerialParity);
        }

        [Fact]
        public void DetectListsTheSimulator()
        {
            var target = Simulator();

            // Setting HostItem to DetectString starts a detection in the background, so the test
            // waits for its results.
            target.HostItem = RuntimeTarget.DetectString;

            // Waits up to 5000 ms for more than the DetectString entry alone; the detected
            // simulator then comes first and DetectString stays last.
            SpinWait.SpinUntil(() => target.DetectedDevices.Count() > 1, 5000);
            Assert.Equal(new[] { "PC-Simulator (127.0.0.1)", RuntimeTarget.DetectString }, target.DetectedDevices);
            Assert.Equal("PC-Simulator (127.0.0.1)", target.HostIP);
            Assert.True(target.Connect());
            target.Disconnect();
        }
    }
}
