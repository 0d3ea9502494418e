// Stand-in for Prism.Commands.DelegateCommand and DelegateCommand<T> of the Prism MVVM library:
// ICommands over an Action, the first with an optional can-execute Func and ObservesProperty.
using System;
using System.ComponentModel;
using System.Linq.Expressions;
using System.Threading;
using System.Windows.Input;

namespace Prism.Commands
{
    /// <summary>
    /// Common part of both commands: CanExecuteChanged, raised on the context that created the
    /// command (the UI thread in a view model), and the property observers.
    /// </summary>
    public abstract class DelegateCommandBase : ICommand
    {
        private readonly SynchronizationContext _context = SynchronizationContext.Current;

        public event EventHandler CanExecuteChanged;

        public void RaiseCanExecuteChanged()
        {
            EventHandler handler = CanExecuteChanged;
            if (handler == null)
            {
                return;
            }
            if (_context != null && _context != SynchronizationContext.Current)
            {
                _context.Post(_ => handler(this, EventArgs.Empty), null);
            }
            else
            {
                handler(this, EventArgs.Empty);
            }
        }

        /// <summary>
        /// Subscribes to PropertyChanged of the object that owns the property named in the
        /// expression (e.g. <c>() => Prop</c> inside a view model), and raises CanExecuteChanged
        /// whenever that property is reported changed.
        /// </summary>
        protected void AddPropertyObserver<TType>(Expression<Func<TType>> propertyExpression)
        {
            if (!(propertyExpression.Body is MemberExpression member))
            {
                throw new ArgumentException("The expression must name a property.", nameof(propertyExpression));
            }
            object owner = member.Expression is ConstantExpression constant
                ? constant.Value
                : Expression.Lambda(member.Expression).Compile().DynamicInvoke();
            if (!(owner is INotifyPropertyChanged notifier))
            {
                throw new ArgumentException("The owner of the property does not implement INotifyPropertyChanged.", nameof(propertyExpression));
            }
            string name = member.Member.Name;
            notifier.PropertyChanged += (sender, e) =>
            {
                if (string.IsNullOrEmpty(e.PropertyName) || e.PropertyName == name)
                {
                    RaiseCanExecuteChanged();
                }
            };
        }

        public abstract bool CanExecute(object parameter);

        public abstract void Execute(object parameter);
    }

    public class DelegateCommand : DelegateCommandBase
    {
        private readonly Action _executeMethod;
        private readonly Func<bool> _canExecuteMethod;

        public DelegateCommand(Action executeMethod)
            : this(executeMethod, () => true)
        {
        }

        public DelegateCommand(Action executeMethod, Func<bool> canExecuteMethod)
        {
            _executeMethod = executeMethod ?? throw new ArgumentNullException(nameof(executeMethod));
            _canExecuteMethod = canExecuteMethod ?? throw new ArgumentNullException(nameof(canExecuteMethod));
        }

        public override bool CanExecute(object parameter)
        {
            return _canExecuteMethod();
        }

        public override void Execute(object parameter)
        {
            _executeMethod();
        }

        public DelegateCommand ObservesProperty<TType>(Expression<Func<TType>> propertyExpression)
        {
            AddPropertyObserver(propertyExpression);
            return this;
        }
    }

    public class DelegateCommand<T> : DelegateCommandBase
    {
        private readonly Action<T> _executeMethod;

        public DelegateCommand(Action<T> executeMethod)
        {
            _executeMethod = executeMethod ?? throw new ArgumentNullException(nameof(executeMethod));
        }

        public override bool CanExecute(object parameter)
        {
            return true;
        }

        public override void Execute(object parameter)
        {
            _executeMethod((T)parameter);
        }
    }
}
