using System;
using System.Threading.Tasks;
using System.Windows.Input;
using ObvaVex.Components.Commands;
using ObvaVex.Components.Entities;

namespace ObvaVex.Commissioning.Mobile.UI.Models
{
    /// <summary>
    /// One option of a form: a name, its value, and what a tap on it does.
    /// </summary>
    public class OptionAdapter : NotificableEntity
    {
        #region Attributes

        private readonly Func<OptionAdapter, Task> onTap;
        private string value;
        private ICommand tapCommand;

        #endregion
        #region Constructors

        /// <summary>
        /// Class constructor.
        /// </summary>
        /// <param name="key">The option's key, unique in its form.</param>
        /// <param name="name">The name shown.</param>
        /// <param name="onTap">What a tap on the option does; it is handed the option.</param>
        /// <param name="isPassword">True when the value is shown hidden.</param>
        public OptionAdapter(string key, string name, string value, Func<OptionAdapter, Task> onTap, bool isPassword)
        {
            Key = key;
            Name = name;
            this.value = value;
            this.onTap = onTap;
            IsPassword = isPassword;
        }

        #endregion
        #region Properties

        /// <summary>
        /// Gets the option's key.
        /// </summary>
        public string Key { get; }

        /// <summary>
        /// Gets the name shown.
        /// </summary>
        public string Name { get; }

        /// <summary>
        /// Gets or sets the value.
        /// </summary>
        public string Value { get => value; set => SetProperty(ref this.value, value); }

        /// <summary>
        /// Gets whether the value is shown hidden.
        /// </summary>
        public bool IsPassword { get; }

        /// <summary>
        /// Gets the command a tap on the option runs.
        /// </summary>
        public ICommand TapCommand => tapCommand ?? (tapCommand = new DelegateCommand(() => onTap?.Invoke(this)));

        #endregion
    }
}
