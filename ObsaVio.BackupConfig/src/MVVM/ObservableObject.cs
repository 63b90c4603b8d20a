using System;
using System.ComponentModel;
using System.Linq.Expressions;
using System.Windows.Threading;

namespace MVVM
{
    /// <summary>
    /// Base of the view models: raises PropertyChanged for a property named by an expression,
    /// such as NotifyPropertyChanged(() => Name).
    /// </summary>
    public abstract class ObservableObject : INotifyPropertyChanged
    {
        /// <summary>
        /// The UI thread's dispatcher: that of the thread that first uses a view model.
        /// </summary>
        public static readonly Dispatcher Dispatcher = Dispatcher.CurrentDispatcher;

        public event PropertyChangedEventHandler PropertyChanged;

        protected void NotifyPropertyChanged<T>(Expression<Func<T>> property)
        {
            var handler = PropertyChanged;
            if (handler != null)
            {
                handler(this, new PropertyChangedEventArgs(((MemberExpression)property.Body).Member.Name));
            }
        }

        /// <summary>
        /// Raises PropertyChanged on the UI thread: at once when called there, else queued to it.
        /// </summary>
        protected void DispatcherNotifyPropertyChanged<T>(Expression<Func<T>> property)
        {
            if (Dispatcher.CheckAccess())
            {
                NotifyPropertyChanged(property);
            }
            else
            {
                Dispatcher.BeginInvoke(DispatcherPriority.Normal, new Action(() => NotifyPropertyChanged(property)));
            }
        }
    }
}
