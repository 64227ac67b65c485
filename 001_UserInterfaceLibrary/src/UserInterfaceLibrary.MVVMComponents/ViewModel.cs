using System;
using System.ComponentModel;
using System.Linq.Expressions;
using System.Runtime.CompilerServices;

namespace UserInterfaceLibrary.MVVMComponents
{
    /// <summary>
    /// Base of the view models: tells the views bound to it when one of its properties changes.
    /// </summary>
    public abstract class ViewModel : INotifyPropertyChanged
    {
        /// <param name="validate">Whether the view model checks its input (the dialogs pass false).</param>
        protected ViewModel(bool validate)
        {
        }

        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Tells the views that the named property changed; without a name, the property (or method) that calls it.
        /// </summary>
        protected void notifyPropertyChanged([CallerMemberName] string propertyName = null)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }

        /// <summary>
        /// Tells the views that the property read by the expression changed, as in <c>notifyPropertyChanged(() => Layers)</c>.
        /// </summary>
        protected void notifyPropertyChanged<T>(Expression<Func<T>> property)
        {
            notifyPropertyChanged(((MemberExpression)property.Body).Member.Name);
        }
    }
}
