// Stand-in for the controller's communication library: serial stop bits of the link settings.
namespace ObvaVex.Communication
{
    /// <summary>
    /// Serial stop bits.
    /// </summary>
    public enum StopBits
    {
        /// <summary>One stop bit.</summary>
        One,

        /// <summary>Two stop bits.</summary>
        Two
    }
}
