using System;
using System.Globalization;
using System.Windows.Input;

namespace ObvaVex.Components.Commands
{
    /// <summary>
    /// A command that runs an action.
    /// </summary>
    public class DelegateCommand : ICommand
    {
        private readonly Action execute;
        private readonly Func<bool> canExecute;

        /// <summary>
        /// Class constructor.
        /// </summary>
        /// <param name="canExecute">Whether the command can run, or null for always.</param>
        public DelegateCommand(Action execute, Func<bool> canExecute = null)
        {
            this.execute = execute;
            this.canExecute = canExecute;
        }

        /// <inheritdoc />
        public event EventHandler CanExecuteChanged;

        /// <inheritdoc />
        public bool CanExecute(object parameter) => canExecute?.Invoke() ?? true;

        /// <inheritdoc />
        public void Execute(object parameter)
        {
            if (CanExecute(parameter))
                execute();
        }

        /// <summary>
        /// Tells the bound controls that CanExecute may have changed.
        /// </summary>
        public void RaiseCanExecuteChanged() => CanExecuteChanged?.Invoke(this, EventArgs.Empty);
    }

    /// <summary>
    /// A command that runs an action with the command's parameter, converted to T (a XAML parameter comes
    /// as text).
    /// </summary>
    public class DelegateCommand<T> : ICommand
    {
        private readonly Action<T> execute;

        /// <summary>
        /// Class constructor.
        /// </summary>
        public DelegateCommand(Action<T> execute)
        {
            this.execute = execute;
        }

        /// <inheritdoc />
        public event EventHandler CanExecuteChanged;

        /// <inheritdoc />
        public bool CanExecute(object parameter) => true;

        /// <inheritdoc />
        public void Execute(object parameter)
        {
            execute(parameter is T || parameter == null ? (T)parameter : (T)Convert.ChangeType(parameter, typeof(T), CultureInfo.InvariantCulture));
        }
    }
}
