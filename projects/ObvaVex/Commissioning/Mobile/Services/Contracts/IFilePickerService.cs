namespace ObvaVex.Commissioning.Mobile.Services.Contracts
{
    /// <summary>
    /// The phone's file picker.
    /// </summary>
    public interface IFilePickerService
    {
        /// <summary>
        /// Lets the user pick a file; null when the user cancels.
        /// </summary>
        /// <param name="path">The folder to start in, or null.</param>
        /// <param name="filter">The pattern of the files offered, as "*.pack".</param>
        /// <returns>The path of the file picked.</returns>
        string PickFile(string title, string path, string filter);
    }
}
