// Stand-in for Prism.Core (Prism.Commands): DelegateCommand, with a can-execute check that follows an observed property.
using System;
using System.ComponentModel;
using System.Linq.Expressions;
using System.Threading;
using System.Windows.Input;

namespace Prism.Commands
{
    /// <summary>
    /// A command that runs an action and may be enabled by a condition. CanExecuteChanged is raised
    /// on the thread that created the command.
    /// </summary>
    public class DelegateCommand : ICommand
    {
        private readonly SynchronizationContext _context = SynchronizationContext.Current;
        private readonly Action _executeMethod;
        private Func<bool> _canExecuteMethod = () => true;

        public DelegateCommand(Action executeMethod)
        {
            _executeMethod = executeMethod ?? throw new ArgumentNullException(nameof(executeMethod));
        }

        public event EventHandler CanExecuteChanged;

        public void Execute() => _executeMethod();

        public bool CanExecute() => _canExecuteMethod();

        void ICommand.Execute(object parameter) => Execute();

        bool ICommand.CanExecute(object parameter) => CanExecute();

        private void RaiseCanExecuteChanged()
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
        /// The expression becomes the can-execute condition, re-evaluated when the property it reads
        /// changes on the object it reads it from, as in () => CanContinue.
        /// </summary>
        public DelegateCommand ObservesCanExecute(Expression<Func<bool>> canExecuteExpression)
        {
            _canExecuteMethod = canExecuteExpression.Compile();
            var member = (MemberExpression)canExecuteExpression.Body;
            var source = (INotifyPropertyChanged)((ConstantExpression)member.Expression).Value;
            source.PropertyChanged += (s, e) =>
            {
                if (string.IsNullOrEmpty(e.PropertyName) || e.PropertyName == member.Member.Name)
                    RaiseCanExecuteChanged();
            };
            return this;
        }
    }
}
