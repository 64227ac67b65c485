using System;
using System.ComponentModel;
using System.Linq.Expressions;
using System.Runtime.CompilerServices;
using UtilitiesLib.Logs;

namespace UserInterfaceLibrary.MVVMComponents
{
    /// <summary>
    /// Base of the view models: raises PropertyChanged, and can log every property change.
    /// </summary>
    public abstract class ViewModel : INotifyPropertyChanged
    {
        private readonly bool m_LogAllPropertyChanges;

        /// <param name="logAllPropertyChanges">Write each property change, with its new value, to the application log.</param>
        protected ViewModel(bool logAllPropertyChanges)
        {
            m_LogAllPropertyChanges = logAllPropertyChanges;
        }

        public event PropertyChangedEventHandler PropertyChanged;

        protected void notifyPropertyChanged([CallerMemberName] string propertyName = null)
        {
            if (m_LogAllPropertyChanges)
            {
                object value = GetType().GetProperty(propertyName ?? "")?.GetValue(this);
                Logger.Log(propertyName + " changed to " + value, GetType().Name, ApplicationLogType.General);
            }

            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }

        protected void notifyPropertyChanged<T>(Expression<Func<T>> property)
        {
            notifyPropertyChanged(((MemberExpression)property.Body).Member.Name);
        }
    }
}
