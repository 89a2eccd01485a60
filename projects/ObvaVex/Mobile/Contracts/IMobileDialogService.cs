namespace ObvaVex.Mobile.Contracts
{
    /// <summary>
    /// The dialogs only a phone has: the share sheet and the file picker.
    /// </summary>
    public interface IMobileDialogService
    {
        /// <summary>
        /// Offers files to the other apps of the phone through the share sheet.
        /// </summary>
        void SaveFile(string[] files);

        /// <summary>
        /// Lets the user pick a file; null when the user cancels.
        /// </summary>
        /// <param name="path">The folder to start in, or null.</param>
        /// <param name="filter">The pattern of the files offered, as "*.pack".</param>
        /// <param name="selected">The path of the file picked.</param>
        BrowsedFile BrowseFile(string title, string path, string filter, out string selected);
    }
}
