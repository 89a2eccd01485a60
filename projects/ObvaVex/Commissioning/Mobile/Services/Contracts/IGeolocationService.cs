using System.Threading.Tasks;

namespace ObvaVex.Commissioning.Mobile.Services.Contracts
{
    /// <summary>
    /// The phone's position.
    /// </summary>
    public interface IGeolocationService
    {
        /// <summary>
        /// Gets where the phone is; null when it cannot tell in time.
        /// </summary>
        /// <param name="timeout">The milliseconds to wait at most.</param>
        Task<GeolocationPosition> TryGetPositionAsync(int timeout);
    }
}
