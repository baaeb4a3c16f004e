namespace Renvetor.ELLETEC.Mobile.Core.Infrastructure
{
    /// <summary>
    /// A <see cref="CustomDelegateTimerCommand{T}"/> without a parameter.
    /// </summary>
    public class CustomDelegateTimerCommand : CustomDelegateTimerCommand<object>
    {
        public CustomDelegateTimerCommand(Action execute, Func<bool> canExecute = null)
            : base(_ => execute(), ToParameterless(canExecute))
        {
        }

        public CustomDelegateTimerCommand(Func<Task> execute, Func<bool> canExecute = null)
            : base(_ => execute(), ToParameterless(canExecute))
        {
        }

        public CustomDelegateTimerCommand(Func<Task> execute, Func<bool> canExecute, Func<bool> canExecuteNow, Action<object> onError = null)
            : base(_ => execute(), ToParameterless(canExecute), canExecuteNow, null, onError)
        {
        }

        public CustomDelegateTimerCommand(Func<Task> execute, Func<bool> canExecute, Action executed, Action<object> onError)
            : base(_ => execute(), ToParameterless(canExecute), null, executed, onError)
        {
        }

        public void Execute()
        {
            Execute(null);
        }

        private static Func<object, bool> ToParameterless(Func<bool> canExecute)
        {
            return canExecute == null ? null : _ => canExecute();
        }
    }
}
