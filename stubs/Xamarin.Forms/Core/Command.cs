// Stands in for Xamarin.Forms.Command and Command<T>: ICommands whose Execute runs the delegate given.
// The app gives no can-execute predicate, so CanExecute is always true.
using System;
using System.Windows.Input;

namespace Xamarin.Forms
{
    public class Command : ICommand
    {
        private readonly Action<object> execute;

        public Command(Action<object> execute) => this.execute = execute ?? throw new ArgumentNullException(nameof(execute));

        public Command(Action execute) : this(execute == null ? null : new Action<object>(_ => execute()))
        {
        }

        public event EventHandler CanExecuteChanged { add { } remove { } }

        public bool CanExecute(object parameter) => true;

        public void Execute(object parameter) => execute(parameter);
    }

    public sealed class Command<T> : Command
    {
        public Command(Action<T> execute) : base(execute == null ? null : new Action<object>(o => execute((T)o)))
        {
        }
    }
}
