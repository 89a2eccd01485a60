using System;
using System.Threading;
using ObvaVex.Commissioning.Mobile.Resources;
using ObvaVex.Components.Entities;
using ObvaVex.Components.Services;
using ObvaVex.Mobile.Contracts;

namespace ObvaVex.Commissioning.Mobile.UI.ViewModels
{
    /// <summary>
    /// Message dialog view model: the page shows the message and its buttons, and answers by setting
    /// the result and then the event.
    /// </summary>
    public class MessageDialogViewModel : NotificableEntity, IDialog
    {
        #region Attributes

        private readonly DialogMessageSettings settings;
        private DialogResult result;

        #endregion
        #region Constructors

        /// <summary>
        /// Initializes a new message dialog instance.
        /// </summary>
        public MessageDialogViewModel(DialogMessageSettings settings, ManualResetEvent manualResetEvent)
        {
            this.settings = settings;
            ManualResetEvent = manualResetEvent;
        }

        #endregion
        #region Properties

        /// <summary>
        /// Manual reset event, set once the user answered.
        /// </summary>
        public ManualResetEvent ManualResetEvent { get; }

        /// <summary>
        /// Dialog title.
        /// </summary>
        public string Title => settings.Title ?? string.Empty;

        /// <summary>
        /// Dialog message.
        /// </summary>
        public string Message => settings.Message ?? string.Empty;

        /// <summary>
        /// The kind of message.
        /// </summary>
        public DialogMessageType MessageType => settings.MessageType;

        /// <summary>
        /// The buttons shown.
        /// </summary>
        public DialogButton Buttons => settings.Buttons;

        /// <summary>
        /// The text of the first button: Ok, or Yes.
        /// </summary>
        public string PositiveButtonText => settings.CustomButtons?.Length > 0 ? settings.CustomButtons[0] : Buttons == DialogButton.YesNo ? RendarelStrings.Yes : RendarelStrings.Ok;

        /// <summary>
        /// The text of the second button: Cancel, No or More; null when there is only one.
        /// </summary>
        public string NegativeButtonText => settings.CustomButtons?.Length > 1 ? settings.CustomButtons[1]
            : Buttons == DialogButton.OkCancel ? RendarelStrings.Cancel : Buttons == DialogButton.YesNo ? RendarelStrings.No : Buttons == DialogButton.OKAndMore ? RendarelStrings.More : null;

        /// <summary>
        /// The user's answer; None while there is none.
        /// </summary>
        public DialogResult Result { get => result; set => SetProperty(ref result, value); }

        /// <summary>
        /// The action of the button the user chose, or null.
        /// </summary>
        public Action ResultAction
        {
            get
            {
                var index = Result == DialogResult.Ok || Result == DialogResult.Yes ? 0 : 1;
                return settings.ButtonActions?.Length > index ? settings.ButtonActions[index] : null;
            }
        }

        #endregion
        #region Methods

        /// <summary>
        /// Answers as the user does by pressing a button: sets the result, then the event.
        /// </summary>
        public void Answer(DialogResult answer)
        {
            Result = answer;
            ManualResetEvent.Set();
        }

        /// <inheritdoc />
        public void AppearForeground()
        {
            IoC.Instance.Resolve<INavigationService>().ShowDialog(this);
        }

        /// <inheritdoc />
        public void Disappear()
        {
            IoC.Instance.Resolve<INavigationService>().CloseDialog(this);
        }

        #endregion
    }
}
