// Stand-in for the controller's communication library: serial parity of the link settings.
namespace ObvaVex.Communication
{
    /// <summary>
    /// Serial parity.
    /// </summary>
    public enum Parity
    {
        /// <summary>No parity bit.</summary>
        Parity_None,

        /// <summary>Odd parity.</summary>
        Parity_Odd,

        /// <summary>Even parity.</summary>
        Parity_Even
    }
}
