/*
 * An ICommand that runs the given delegate with the command parameter. CanExecute always returns
 * true, and CanExecuteChanged accepts subscribers but never raises, so bound controls stay
 * enabled.
 */
using System;
using System.Windows.Input;

namespace AppTransUI.ViewModel
{
    /// <summary>
    /// 由委托实现的命令，总是可以执行
    /// </summary>
    public class RelayCommand : ICommand
    {
        private readonly Action<object> _execute;

        public RelayCommand(Action<object> execute)
        {
            _execute = execute;
        }

        public event EventHandler CanExecuteChanged
        {
            add { }
            remove { }
        }

        public bool CanExecute(object parameter)
        {
            return true;
        }

        public void Execute(object parameter)
        {
            _execute(parameter);
        }
    }
}
