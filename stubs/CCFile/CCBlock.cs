// Stand-in for the controller block-file library: one block of a block file.
namespace Zalmerio.CCFile
{
    /// <summary>
    /// A block of a block file, identified by its code and subcode.
    /// </summary>
    public class CCBlock
    {
        #region [Construction]

        /// <summary>
        /// Initializes a new instance of the <see cref="CCBlock" /> class.
        /// </summary>
        /// <param name="code">The block code.</param>
        /// <param name="subcode">The block subcode.</param>
        /// <param name="data">The block content; null is stored as empty.</param>
        public CCBlock(int code, int subcode, byte[] data)
        {
            this.Code = code;
            this.Subcode = subcode;
            this.Data = data ?? new byte[0];
        }

        #endregion

        #region [Properties]

        /// <summary>
        /// Gets the block code.
        /// </summary>
        public int Code { get; }

        /// <summary>
        /// Gets the block subcode.
        /// </summary>
        public int Subcode { get; }

        /// <summary>
        /// Gets the block content.
        /// </summary>
        public byte[] Data { get; }

        #endregion
    }
}
