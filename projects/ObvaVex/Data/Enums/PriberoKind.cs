/*
 * Defines three value kinds: analog, integer and digital.
 */
namespace ObvaVex.Data.Enums
{
    public enum PriberoKind
    {
        Analog,
        Integer,
        Digital,
    }
}
