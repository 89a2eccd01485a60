using System;

namespace ObvaVex.Components.Services
{
    /// <summary>
    /// Settings of a message dialog.
    /// </summary>
    public class DialogMessageSettings : DialogSettings
    {
        #region Constructors

        /// <summary>
        /// Class constructor.
        /// </summary>
        /// <param name="tag">Data the caller attaches to the dialog.</param>
        /// <param name="customButtons">Texts that replace the buttons' own texts, in order.</param>
        public DialogMessageSettings(string message, string title, DialogMessageType messageType, DialogButton buttons = DialogButton.Ok, object tag = null, string[] customButtons = null)
            : base(message, title)
        {
            MessageType = messageType;
            Buttons = buttons;
            Tag = tag;
            CustomButtons = customButtons;
        }

        /// <summary>
        /// Class constructor for a message whose buttons run actions.
        /// </summary>
        /// <param name="buttonActions">The action run by each button, in the buttons' order; a null one only closes.</param>
        public DialogMessageSettings(string message, string title, Action[] buttonActions, DialogMessageType messageType, DialogButton buttons = DialogButton.Ok)
            : this(message, title, messageType, buttons)
        {
            ButtonActions = buttonActions;
        }

        /// <summary>
        /// Class constructor for an information with no title.
        /// </summary>
        public DialogMessageSettings(string message)
            : this(message, null, DialogMessageType.Information)
        {
        }

        /// <summary>
        /// Class constructor for a message with no title.
        /// </summary>
        public DialogMessageSettings(string message, DialogMessageType messageType, DialogButton buttons = DialogButton.Ok)
            : this(message, null, messageType, buttons)
        {
        }

        #endregion
        #region Properties

        /// <summary>
        /// Gets the kind of message.
        /// </summary>
        public DialogMessageType MessageType { get; }

        /// <summary>
        /// Gets the buttons shown.
        /// </summary>
        public DialogButton Buttons { get; }

        /// <summary>
        /// Gets the data the caller attached.
        /// </summary>
        public object Tag { get; }

        /// <summary>
        /// Gets the texts that replace the buttons' own texts, in order; null keeps them.
        /// </summary>
        public string[] CustomButtons { get; }

        /// <summary>
        /// Gets the action run by each button, in the buttons' order; null when the buttons only answer.
        /// </summary>
        public Action[] ButtonActions { get; }

        /// <summary>
        /// Gets or sets whether the dialog can be closed without choosing a button.
        /// </summary>
        public bool HasCloseButton { get; set; } = true;

        #endregion
    }
}
