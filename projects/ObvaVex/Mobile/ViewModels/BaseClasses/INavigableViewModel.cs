namespace ObvaVex.Mobile.ViewModels.BaseClasses
{
    /// <summary>
    /// A view model that is shown in a view of its own.
    /// </summary>
    public interface INavigableViewModel
    {
        /// <summary>
        /// Shows the view model.
        /// </summary>
        void Appear();

        /// <summary>
        /// Hides the view model.
        /// </summary>
        void Disappear();
    }
}
