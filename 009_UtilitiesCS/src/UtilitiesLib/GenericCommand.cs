using System;
using System.Windows.Input;

namespace UtilitiesLib
{
    /// <summary>
    /// A command that runs an action, when its condition (if it has one) allows.
    /// </summary>
    public class GenericCommand : ICommand
    {
        private readonly Action m_Execute;
        private readonly Func<object, bool> m_CanExecute;

        public GenericCommand(Action execute, Func<object, bool> canExecute = null)
        {
            m_Execute = execute;
            m_CanExecute = canExecute;
        }

        public event EventHandler CanExecuteChanged;

        public bool CanExecute(object parameter)
        {
            return m_CanExecute == null || m_CanExecute(parameter);
        }

        public void Execute(object parameter)
        {
            m_Execute();
        }

        /// <summary>
        /// Tells the bound controls that the condition may have changed.
        /// </summary>
        public void RaiseCanExecuteChanged()
        {
            CanExecuteChanged?.Invoke(this, EventArgs.Empty);
        }
    }

    /// <summary>
    /// A command that runs an action with the command parameter (e.g. the dialog window that a button closes),
    /// when its condition (if it has one) allows.
    /// </summary>
    public class GenericCommand<T> : ICommand
    {
        private readonly Action<T> m_Execute;
        private readonly Func<object, bool> m_CanExecute;

        public GenericCommand(Action<T> execute, Func<object, bool> canExecute = null)
        {
            m_Execute = execute;
            m_CanExecute = canExecute;
        }

        public event EventHandler CanExecuteChanged;

        public bool CanExecute(object parameter)
        {
            return m_CanExecute == null || m_CanExecute(parameter);
        }

        public void Execute(object parameter)
        {
            m_Execute((T)parameter);
        }

        /// <summary>
        /// Tells the bound controls that the condition may have changed.
        /// </summary>
        public void RaiseCanExecuteChanged()
        {
            CanExecuteChanged?.Invoke(this, EventArgs.Empty);
        }
    }
}
