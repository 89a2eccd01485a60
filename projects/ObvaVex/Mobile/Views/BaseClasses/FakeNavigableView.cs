/*
 * Gives a view with no visual element the navigable-view lifecycle. Appear stores the given view
 * model as the view's own type, then calls the OnAppear hook; Disappear calls OnDisappear before
 * setting IsDisappeared. Subclasses override the hooks and read ViewModel inside them.
 */
using ObvaVex.Components.ViewModels;
using ObvaVex.Mobile.ViewModels.BaseClasses;
using ObvaVex.Mobile.Views.Contracts;

namespace ObvaVex.Mobile.Views.BaseClasses
{
    public abstract class FakeNavigableView<TViewModel> : INavigableView, IIsDisappeared
        where TViewModel : INavigableViewModel
    {

        #region Properties

        /// <summary>
        /// Gets the view model.
        /// </summary>
        public TViewModel ViewModel { get; private set; }

        /// <summary>
        /// Gets or sets the view id.
        /// </summary>
        public string BindId { get; set; }


        /// <summary>
        /// Determines whether the view has disappeared.
        /// </summary>
        public bool IsDisappeared { get; private set; }
        #endregion

        #region Methods

        public void Appear(INavigableViewModel viewModel)
        {
            IsDisappeared = false;
            // The cast throws if the passed view model is not a TViewModel, and in that case
            // OnAppear is not called.
            ViewModel = (TViewModel)viewModel;
            OnAppear();
        }

        public void Disappear()
        {
            OnDisappear();
            IsDisappeared = true;
        }

        protected virtual void OnAppear() { }

        protected virtual void OnDisappear() { }

        #endregion
    }
}
