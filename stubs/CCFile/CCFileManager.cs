// Stand-in for the controller block-file library: reads, edits and writes a file of (code, subcode, data) blocks.
//
// Binary layout (this stand-in's own design, all integers little-endian):
//   4 bytes  magic "CCF1" (ASCII)
//   int32    block count
//   per block: int32 code, int32 subcode, int32 length, then length bytes of data.
// Anything else (wrong magic, truncated data) is rejected with an error text and leaves no blocks.
namespace Zalmerio.CCFile
{
    using System;
    using System.Collections.Generic;
    using System.IO;
    using System.Text;

    /// <summary>
    /// Holds the blocks of one block file.
    /// </summary>
    public class CCFileManager
    {
        #region [Fields]

        private static readonly byte[] Magic = Encoding.ASCII.GetBytes("CCF1");

        private readonly List<CCBlock> blocks = new List<CCBlock>();

        #endregion

        #region [Properties]

        /// <summary>
        /// Gets or sets the path that <see cref="SaveFile(OutputType)" /> writes to.
        /// </summary>
        public string FileName { get; set; }

        /// <summary>
        /// Gets the blocks in file order.
        /// </summary>
        public IEnumerable<CCBlock> Blocks => this.blocks;

        #endregion

        #region [Methods]

        /// <summary>
        /// Empties the manager: no blocks, no file name.
        /// </summary>
        public void Init()
        {
            this.blocks.Clear();
            this.FileName = null;
        }

        /// <summary>
        /// Replaces the blocks with those of a file.
        /// </summary>
        /// <param name="fileName">The file to read.</param>
        /// <returns>An empty string on success, the error text otherwise.</returns>
        public string ReadFile(string fileName)
        {
            try
            {
                using (var stream = File.OpenRead(fileName))
                {
                    return this.ReadStream(stream);
                }
            }
            catch (Exception ex)
            {
                this.blocks.Clear();
                return ex.Message;
            }
        }

        /// <summary>
        /// Replaces the blocks with those read from a stream.
        /// </summary>
        /// <param name="stream">The stream, positioned at the magic.</param>
        /// <returns>An empty string on success, the error text otherwise.</returns>
        public string ReadStream(Stream stream)
        {
            this.blocks.Clear();
            try
            {
                var reader = new BinaryReader(stream);
                var magic = reader.ReadBytes(Magic.Length);
                if (magic.Length != Magic.Length || !((ReadOnlySpan<byte>)magic).SequenceEqual(Magic))
                {
                    return "Not a block file.";
                }

                var count = reader.ReadInt32();
                var read = new List<CCBlock>();
                for (var i = 0; i < count; i++)
                {
                    var code = reader.ReadInt32();
                    var subcode = reader.ReadInt32();
                    var length = reader.ReadInt32();
                    var data = reader.ReadBytes(length);
                    if (length < 0 || data.Length != length)
                    {
                        return "The block file is truncated.";
                    }

                    read.Add(new CCBlock(code, subcode, data));
                }

                this.blocks.AddRange(read);
                return string.Empty;
            }
            catch (Exception ex) when (ex is IOException || ex is ArgumentException)
            {
                return "The block file is truncated.";
            }
        }

        /// <summary>
        /// Gets a block.
        /// </summary>
        /// <param name="code">The block code.</param>
        /// <param name="sub">The block subcode.</param>
        /// <returns>The block, or null when absent.</returns>
        public CCBlock GetBlock(int code, int sub)
        {
            return this.blocks.Find(b => b.Code == code && b.Subcode == sub);
        }

        /// <summary>
        /// Removes every block with the given code, whatever its subcode.
        /// </summary>
        /// <param name="code">The block code.</param>
        public void RemoveAnyBlock(int code)
        {
            this.blocks.RemoveAll(b => b.Code == code);
        }

        /// <summary>
        /// Removes every block with the given code and subcode.
        /// </summary>
        /// <param name="code">The block code.</param>
        /// <param name="sub">The block subcode.</param>
        public void RemoveAnyBlock(int code, int sub)
        {
            this.blocks.RemoveAll(b => b.Code == code && b.Subcode == sub);
        }

        /// <summary>
        /// Adds a block; a block with the same code and subcode is replaced in place.
        /// </summary>
        /// <param name="block">The block to add.</param>
        public void AddBlock(CCBlock block)
        {
            var index = this.blocks.FindIndex(b => b.Code == block.Code && b.Subcode == block.Subcode);
            if (index >= 0)
            {
                this.blocks[index] = block;
            }
            else
            {
                this.blocks.Add(block);
            }
        }

        /// <summary>
        /// Writes the blocks to a stream in the binary layout.
        /// </summary>
        /// <param name="stream">The stream to write to; it stays open.</param>
        private void WriteStream(Stream stream)
        {
            using (var writer = new BinaryWriter(stream, Encoding.ASCII, true))
            {
                writer.Write(Magic);
                writer.Write(this.blocks.Count);
                foreach (var block in this.blocks)
                {
                    writer.Write(block.Code);
                    writer.Write(block.Subcode);
                    writer.Write(block.Data.Length);
                    writer.Write(block.Data);
                }
            }
        }

        /// <summary>
        /// Writes the blocks to <see cref="FileName" />.
        /// </summary>
        /// <param name="type">The output format.</param>
        /// <returns>An empty string on success, the error text otherwise.</returns>
        public string SaveFile(OutputType type)
        {
            if (string.IsNullOrEmpty(this.FileName))
            {
                return "No file name given.";
            }

            try
            {
                using (var stream = File.Create(this.FileName))
                {
                    this.WriteStream(stream);
                }

                return string.Empty;
            }
            catch (Exception ex)
            {
                return ex.Message;
            }
        }

        #endregion
    }
}
