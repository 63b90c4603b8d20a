using System;
using System.Windows.Input;

namespace MVVM
{
    /// <summary>
    /// A command that runs an action, enabled while its predicate (if any) holds; WPF asks again
    /// whenever its CommandManager suggests it.
    /// </summary>
    public class RelayCommand : ICommand
    {
        private readonly Action<object> execute;
        private readonly Predicate<object> canExecute;

        public RelayCommand(Action<object> execute, Predicate<object> canExecute = null)
        {
            this.execute = execute;
            this.canExecute = canExecute;
        }

        public event EventHandler CanExecuteChanged
        {
            add { CommandManager.RequerySuggested += value; }
            remove { CommandManager.RequerySuggested -= value; }
        }

        public bool CanExecute(object parameter)
        {
            return canExecute == null || canExecute(parameter);
        }

        public void Execute(object parameter)
        {
            execute(parameter);
        }
    }

    /// <summary>
    /// A RelayCommand whose parameter is a T.
    /// </summary>
    public class RelayCommand<T> : RelayCommand
    {
        public RelayCommand(Action<T> execute, Predicate<T> canExecute = null)
            : base(param => execute((T)param), canExecute == null ? (Predicate<object>)null : param => canExecute((T)param))
        {
        }
    }
}
