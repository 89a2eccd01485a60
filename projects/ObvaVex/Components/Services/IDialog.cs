namespace ObvaVex.Components.Services
{
    /// <summary>
    /// A dialog that stays open while the caller goes on.
    /// </summary>
    public interface IDialog
    {
        /// <summary>
        /// Gets the user's answer so far; None while there is none.
        /// </summary>
        DialogResult Result { get; }

        /// <summary>
        /// Brings the dialog in front of the other views.
        /// </summary>
        void AppearForeground();

        /// <summary>
        /// Closes the dialog.
        /// </summary>
        void Disappear();
    }
}
