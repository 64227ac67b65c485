using System;
using System.Windows.Input;

namespace UtilitiesLib
{
    /// <summary>
    /// A command that runs an action with the command parameter (e.g. the dialog window that a button closes).
    /// </summary>
    public class GenericCommand<T> : ICommand
    {
        private readonly Action<T> m_Execute;

        public GenericCommand(Action<T> execute)
        {
            m_Execute = execute;
        }

        // Without a condition the command can always run, so its state never changes.
        public event EventHandler CanExecuteChanged { add { } remove { } }

        public bool CanExecute(object parameter)
        {
            return true;
        }

        public void Execute(object parameter)
        {
            m_Execute((T)parameter);
        }
    }
}
