using ObvaVex.Commissioning.Mobile.ViewModels.BaseClasses;

namespace ObvaVex.Commissioning.Mobile.UI.ViewModels
{
    /// <summary>
    /// The popup that asks the user to approach the phone to the device, for an NFC read or write.
    /// </summary>
    public class NfcPopupViewModel : BaseMobileNavigableViewModel
    {
        private string title;
        private NfcRequest nfcRequest;

        /// <summary>
        /// Class constructor: the popup shows over the screens.
        /// </summary>
        public NfcPopupViewModel()
        {
            IsModal = true;
        }

        /// <summary>
        /// Gets or sets what the user is asked.
        /// </summary>
        public string Title { get => title; set => SetProperty(ref title, value); }

        /// <summary>
        /// Gets or sets whether the phone reads or writes the tag.
        /// </summary>
        public NfcRequest NfcRequest { get => nfcRequest; set => SetProperty(ref nfcRequest, value); }
    }
}
