using System;
using System.Windows.Input;

namespace UtilitiesLib
{
    /// <summary>
    /// A command that runs an action, when its condition (if any) allows it.
    /// </summary>
    public class GenericCommand : GenericCommand<object>
    {
        /// <param name="canExecute">Whether the command can run, given the command parameter (none: always).</param>
        public GenericCommand(Action execute, Func<object, bool> canExecute = null)
            : base(_ => execute(), canExecute)
        {
        }
    }

    /// <summary>
    /// A command that runs an action with the command parameter (e.g. the dialog window that a button closes),
    /// when its condition (if any) allows it.
    /// </summary>
    public class GenericCommand<T> : ICommand
    {
        private readonly Action<T> m_Execute;
        private readonly Func<T, bool> m_CanExecute;

        public GenericCommand(Action<T> execute, Func<T, bool> canExecute = null)
        {
            m_Execute = execute;
            m_CanExecute = canExecute;
        }

        public event EventHandler CanExecuteChanged;

        public bool CanExecute(object parameter)
        {
            return m_CanExecute == null || m_CanExecute((T)parameter);
        }

        public void Execute(object parameter)
        {
            m_Execute((T)parameter);
        }

        /// <summary>
        /// Tells the controls bound to the command to ask CanExecute again.
        /// </summary>
        public void RaiseCanExecuteChanged()
        {
            CanExecuteChanged?.Invoke(this, EventArgs.Empty);
        }
    }
}
