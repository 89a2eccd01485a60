using System.Windows.Input;
using ObvaVex.Mobile.ViewModels.BaseClasses;
using ObvaVex.Mobile.Views.Contracts;

namespace ObvaVex.Components.ViewModels
{
    /// <summary>
    /// Base class of a dialog: a title, a message and the commands of its answers. Its view is the class
    /// named like it in the Views namespace beside its own (TextMessageViewModel, TextMessageView).
    /// </summary>
    public abstract class BaseDialogViewModel : INavigableViewModel
    {
        #region Attributes

        private INavigableView view;

        #endregion
        #region Properties

        /// <summary>
        /// Gets or sets the title.
        /// </summary>
        public string Title { get; set; }

        /// <summary>
        /// Gets or sets the message.
        /// </summary>
        public string Message { get; set; }

        /// <summary>
        /// Gets or sets the command run when the user confirms.
        /// </summary>
        public ICommand CmdConfirm { get; set; }

        /// <summary>
        /// Gets or sets the command run when the user cancels.
        /// </summary>
        public ICommand CmdCancel { get; set; }

        #endregion
        #region Methods

        /// <summary>
        /// Shows the dialog in its view.
        /// </summary>
        public void Appear()
        {
            var type = GetType();
            var viewName = type.FullName.Replace(".ViewModels.", ".Views.");
            viewName = viewName.Substring(0, viewName.Length - "Model".Length);
            view = view ?? (INavigableView)IoC.Instance.Resolve(type.Assembly.GetType(viewName, true));
            view.Appear(this);
        }

        /// <summary>
        /// Hides the dialog's view.
        /// </summary>
        public void Disappear()
        {
            view?.Disappear();
        }

        #endregion
    }
}
