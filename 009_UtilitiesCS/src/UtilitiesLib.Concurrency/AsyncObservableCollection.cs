using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Threading;

namespace UtilitiesLib.Concurrency
{
    /// <summary>
    /// An observable collection that raises its change events on the synchronisation context it was made on
    /// (the UI thread's, for a collection made there), whichever thread changes it.
    /// </summary>
    public class AsyncObservableCollection<T> : ObservableCollection<T>
    {
        private readonly SynchronizationContext m_Context = SynchronizationContext.Current;

        public AsyncObservableCollection(IEnumerable<T> items)
            : base(items)
        {
        }

        protected override void OnCollectionChanged(NotifyCollectionChangedEventArgs e)
        {
            RaiseOnContext(() => base.OnCollectionChanged(e));
        }

        protected override void OnPropertyChanged(PropertyChangedEventArgs e)
        {
            RaiseOnContext(() => base.OnPropertyChanged(e));
        }

        private void RaiseOnContext(System.Action raise)
        {
            if (m_Context == null || SynchronizationContext.Current == m_Context)
                raise();
            else
                m_Context.Send(_ => raise(), null);
        }
    }
}
