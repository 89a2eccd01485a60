namespace ObvaVex.Components.Services
{
    /// <summary>
    /// The kinds of dialog a target asks its user through.
    /// </summary>
    public enum InteractDialogTypes
    {
        Message,
        NonModalMessage,
        Input,
        InputInteger,
        SaveFile,
        BrowseFile,
    }
}
