namespace ObvaVex.Mobile.Views.Contracts
{
    /// <summary>
    /// Lets callers check whether a view has been hidden without knowing its view model type.
    /// </summary>
    public interface IIsDisappeared
    {
        /// <summary>
        /// Determines whether the view has disappeared.
        /// </summary>
        bool IsDisappeared { get; }
    }
}
