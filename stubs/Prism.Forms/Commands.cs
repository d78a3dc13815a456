// Stand-in for Prism.Core (Prism.Commands): DelegateCommand, with can-execute checks that follow observed properties.
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq.Expressions;
using System.Reflection;
using System.Threading;
using System.Windows.Input;

namespace Prism.Commands
{
    /// <summary>
    /// An ICommand over delegates. CanExecuteChanged is raised on the thread that created the command.
    /// </summary>
    public abstract class DelegateCommandBase : ICommand
    {
        private readonly SynchronizationContext _context = SynchronizationContext.Current;

        public event EventHandler CanExecuteChanged;

        bool ICommand.CanExecute(object parameter) => CanExecute(parameter);

        void ICommand.Execute(object parameter) => Execute(parameter);

        protected abstract bool CanExecute(object parameter);

        protected abstract void Execute(object parameter);

        public void RaiseCanExecuteChanged()
        {
            var handler = CanExecuteChanged;
            if (handler == null)
                return;

            if (_context != null && _context != SynchronizationContext.Current)
                _context.Post(_ => handler(this, EventArgs.Empty), null);
            else
                handler(this, EventArgs.Empty);
        }

        /// <summary>
        /// Raises CanExecuteChanged whenever the property the expression reads changes, at any level
        /// of a chain such as () => Item.IsValid.
        /// </summary>
        protected void ObservesPropertyInternal<T>(Expression<Func<T>> propertyExpression)
        {
            var names = new List<string>();
            var expression = propertyExpression.Body;
            while (expression is MemberExpression member)
            {
                names.Insert(0, member.Member.Name);
                expression = member.Expression;
            }
            var root = (expression as ConstantExpression)?.Value;
            // A captured local is a field of the closure object, which never changes: observe from its value.
            while (names.Count > 1 && !(root is INotifyPropertyChanged) && root != null)
            {
                root = ReadMember(root, names[0]);
                names.RemoveAt(0);
            }
            Watch(root, names, 0);
        }

        private Action Watch(object source, List<string> names, int index)
        {
            if (!(source is INotifyPropertyChanged notifier) || index >= names.Count)
                return null;

            Action detachChild = index + 1 < names.Count ? Watch(ReadMember(source, names[index]), names, index + 1) : null;
            PropertyChangedEventHandler handler = (s, e) =>
            {
                if (!string.IsNullOrEmpty(e.PropertyName) && e.PropertyName != names[index])
                    return;
                if (index + 1 < names.Count)
                {
                    detachChild?.Invoke();
                    detachChild = Watch(ReadMember(source, names[index]), names, index + 1);
                }
                RaiseCanExecuteChanged();
            };
            notifier.PropertyChanged += handler;
            return () => { notifier.PropertyChanged -= handler; detachChild?.Invoke(); };
        }

        private static object ReadMember(object source, string name)
        {
            var type = source.GetType();
            const BindingFlags flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;
            var property = type.GetProperty(name, flags);
            return property != null ? property.GetValue(source) : type.GetField(name, flags)?.GetValue(source);
        }
    }

    /// <summary>
    /// A command that runs an action and may be enabled by a condition.
    /// </summary>
    public class DelegateCommand : DelegateCommandBase
    {
        private readonly Action _executeMethod;
        private Func<bool> _canExecuteMethod;

        public DelegateCommand(Action executeMethod) : this(executeMethod, () => true)
        {
        }

        public DelegateCommand(Action executeMethod, Func<bool> canExecuteMethod)
        {
            _executeMethod = executeMethod ?? throw new ArgumentNullException(nameof(executeMethod));
            _canExecuteMethod = canExecuteMethod ?? throw new ArgumentNullException(nameof(canExecuteMethod));
        }

        public void Execute() => _executeMethod();

        public bool CanExecute() => _canExecuteMethod();

        protected override void Execute(object parameter) => Execute();

        protected override bool CanExecute(object parameter) => CanExecute();

        public DelegateCommand ObservesProperty<T>(Expression<Func<T>> propertyExpression)
        {
            ObservesPropertyInternal(propertyExpression);
            return this;
        }

        /// <summary>
        /// The expression becomes the can-execute condition, re-evaluated when its property changes.
        /// </summary>
        public DelegateCommand ObservesCanExecute(Expression<Func<bool>> canExecuteExpression)
        {
            _canExecuteMethod = canExecuteExpression.Compile();
            ObservesPropertyInternal(canExecuteExpression);
            return this;
        }
    }

    /// <summary>
    /// A command whose action takes the command parameter.
    /// </summary>
    public class DelegateCommand<T> : DelegateCommandBase
    {
        private readonly Action<T> _executeMethod;
        private readonly Func<T, bool> _canExecuteMethod;

        public DelegateCommand(Action<T> executeMethod) : this(executeMethod, _ => true)
        {
        }

        public DelegateCommand(Action<T> executeMethod, Func<T, bool> canExecuteMethod)
        {
            _executeMethod = executeMethod ?? throw new ArgumentNullException(nameof(executeMethod));
            _canExecuteMethod = canExecuteMethod ?? throw new ArgumentNullException(nameof(canExecuteMethod));
        }

        public void Execute(T parameter) => _executeMethod(parameter);

        public bool CanExecute(T parameter) => _canExecuteMethod(parameter);

        protected override void Execute(object parameter) => Execute(parameter == null ? default : (T)parameter);

        protected override bool CanExecute(object parameter) => CanExecute(parameter == null ? default : (T)parameter);

        public DelegateCommand<T> ObservesProperty<TProperty>(Expression<Func<TProperty>> propertyExpression)
        {
            ObservesPropertyInternal(propertyExpression);
            return this;
        }
    }
}
