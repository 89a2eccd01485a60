// Stand-in for the controller's communication library: a caller-supplied transport, passed on to the master.
namespace ObvaVex.Communication
{
    /// <summary>
    /// A transport supplied by the caller. Opaque: the simulation never uses it.
    /// </summary>
    public interface ICommChannel
    {
    }
}
