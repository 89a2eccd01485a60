// Stand-in for the phone's kind of device: a phone.
using ObvaVex.Mobile.Contracts;
using Xamarin.Forms;

namespace ObvaVex.Commissioning.Mobile.Droid.Services
{
    /// <summary>
    /// Tells that the device is a phone.
    /// </summary>
    public class IdiomService : IIdiomService
    {
        /// <inheritdoc />
        public TargetIdiom GetTargetIdiom() => TargetIdiom.Phone;
    }
}
