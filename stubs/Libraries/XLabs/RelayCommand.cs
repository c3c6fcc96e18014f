// Stand-in for XLabs.Core's XLabs.RelayCommand<T>: an ICommand that runs an action with a typed parameter.
using System;
using System.Windows.Input;

namespace XLabs
{
    public class RelayCommand<T> : ICommand
    {
        private readonly Action<T> execute;

        public RelayCommand(Action<T> execute)
        {
            this.execute = execute;
        }

        public event EventHandler CanExecuteChanged { add { } remove { } }

        public bool CanExecute(object parameter)
        {
            return true;
        }

        public void Execute(object parameter)
        {
            execute((T)parameter);
        }
    }
}
