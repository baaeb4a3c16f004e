using System.Windows.Input;

namespace Renvetor.ELLETEC.Mobile.Core.Infrastructure
{
    /// <summary>
    /// A command that runs a method with its parameter when its condition allows it.
    /// </summary>
    public class CustomDelegateCommand<T> : ICommand
    {
        private readonly Func<T, Task> _execute;
        private readonly Func<T, bool> _canExecute;

        public CustomDelegateCommand(Action<T> execute, Func<T, bool> canExecute = null)
            : this(parameter =>
            {
                execute(parameter);
                return Task.CompletedTask;
            }, canExecute)
        {
        }

        public CustomDelegateCommand(Func<T, Task> execute, Func<T, bool> canExecute = null)
        {
            _execute = execute ?? throw new ArgumentNullException(nameof(execute));
            _canExecute = canExecute;
        }

        public event EventHandler CanExecuteChanged;

        public bool CanExecute(object parameter)
        {
            return _canExecute?.Invoke(Cast(parameter)) ?? true;
        }

        public async void Execute(object parameter)
        {
            if (CanExecute(parameter))
            {
                await ExecuteAsync(Cast(parameter));
            }
        }

        protected virtual Task ExecuteAsync(T parameter)
        {
            return _execute(parameter);
        }

        private static T Cast(object parameter)
        {
            return parameter == null ? default : (T)parameter;
        }
    }
}
