namespace ObvaVex.Components.Services
{
    /// <summary>
    /// Shows dialogs to the user; each call but the non-modal one blocks until the user answers.
    /// </summary>
    public interface IDialogService
    {
        /// <summary>
        /// Shows a message and returns the button the user chose.
        /// </summary>
        DialogResult ShowMessage(DialogMessageSettings settings);

        /// <summary>
        /// Shows a message and returns at once; the dialog tells the answer when there is one.
        /// </summary>
        IDialog NonModalShowMessage(DialogMessageSettings settings);

        /// <summary>
        /// Asks for a text; null when the user cancels.
        /// </summary>
        string RequestInput(DialogInputSettings settings);

        /// <summary>
        /// Asks for a whole number; null when the user cancels.
        /// </summary>
        int? RequestInteger(DialogInputIntegerSettings settings);

        /// <summary>
        /// Asks where to save a file; null when the user cancels.
        /// </summary>
        string SaveFile(DialogFileSettings settings);

        /// <summary>
        /// Asks for a file to open; null when the user cancels.
        /// </summary>
        string BrowseFile(DialogFileSettings settings);
    }
}
