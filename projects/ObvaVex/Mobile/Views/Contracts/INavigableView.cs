namespace ObvaVex.Mobile.Views.Contracts
{
    /// <summary>
    /// A view that shows a navigable view model.
    /// </summary>
    public interface INavigableView
    {
        /// <summary>
        /// Gets or sets the view id.
        /// </summary>
        string BindId { get; set; }

        /// <summary>
        /// Shows the view model.
        /// </summary>
        void Appear(ObvaVex.Mobile.ViewModels.BaseClasses.INavigableViewModel viewModel);

        /// <summary>
        /// Hides the view.
        /// </summary>
        void Disappear();
    }
}
