using System;
using System.Windows.Input;

namespace TagAccess.Commands
{
    /// <summary>
    /// Base of the commands that take their parameter from the view. They can always run, so
    /// CanExecuteChanged is never raised.
    /// </summary>
    public abstract class BaseCommand : ICommand
    {
        public event EventHandler CanExecuteChanged { add { } remove { } }

        public virtual bool CanExecute(object parameter)
        {
            return true;
        }

        public abstract void Execute(object parameter);
    }
}
