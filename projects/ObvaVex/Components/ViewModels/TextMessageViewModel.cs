namespace ObvaVex.Components.ViewModels
{
    /// <summary>
    /// A text message with Ok and Cancel.
    /// </summary>
    public class TextMessageViewModel : BaseDialogViewModel
    {
    }
}
