namespace ObvaVex.Commissioning.Mobile.Services.Contracts
{
    /// <summary>
    /// The phone's share sheet.
    /// </summary>
    public interface IShareService
    {
        /// <summary>
        /// Offers files to the other apps of the phone.
        /// </summary>
        void Share(string[] files);
    }
}
