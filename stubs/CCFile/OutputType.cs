// Stand-in for the controller block-file library: the output formats of SaveFile.
namespace Zalmerio.CCFile
{
    /// <summary>
    /// Output format of <see cref="CCFileManager.SaveFile(OutputType)" />.
    /// </summary>
    public enum OutputType
    {
        /// <summary>
        /// The binary block layout described in CCFileManager.cs.
        /// </summary>
        Binary
    }
}
