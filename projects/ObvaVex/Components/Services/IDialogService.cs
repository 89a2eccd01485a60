using System.Threading.Tasks;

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
        /// Shows a message for a while, with no buttons.
        /// </summary>
        /// <param name="milliseconds">How long the message stays.</param>
        /// <returns>A task that ends when the message has gone.</returns>
        Task ShowMessageAsync(DialogMessageSettings settings, int milliseconds);

        /// <summary>
        /// Explains a failure, its likely cause and what the user can do, and returns the button the user chose.
        /// </summary>
        DialogResult ShowTroubleshootingMessage(DialogTroubleshootingSettings settings);

        /// <summary>
        /// Asks for a choice among the settings' values; null when the user cancels.
        /// </summary>
        /// <returns>The values chosen: one, or several when the settings allow it.</returns>
        string[] SelectInput(DialogInputSettings settings);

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
