namespace ObvaVex.Components.Services
{
    /// <summary>
    /// Shows dialogs to the user; each call blocks until the user answers.
    /// </summary>
    public interface IDialogService
    {
        /// <summary>
        /// Shows a message and returns the button the user chose.
        /// </summary>
        DialogResult ShowMessage(DialogMessageSettings settings);
    }
}
