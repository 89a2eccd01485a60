using Xamarin.Forms;

namespace ObvaVex.Mobile.Contracts
{
    /// <summary>
    /// Tells the kind of device the program runs on.
    /// </summary>
    public interface IIdiomService
    {
        /// <summary>
        /// Gets the kind of device: phone, tablet, ...
        /// </summary>
        TargetIdiom GetTargetIdiom();
    }
}
