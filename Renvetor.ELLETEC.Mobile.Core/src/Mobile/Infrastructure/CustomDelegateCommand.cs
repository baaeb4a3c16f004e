namespace Renvetor.ELLETEC.Mobile.Core.Infrastructure
{
    /// <summary>
    /// A command without a parameter.
    /// </summary>
    public class CustomDelegateCommand : CustomDelegateCommand<object>
    {
        public CustomDelegateCommand(Action execute, Func<bool> canExecute = null)
            : base(_ => execute(), ToParameterless(canExecute))
        {
        }

        public CustomDelegateCommand(Func<Task> execute, Func<bool> canExecute = null)
            : base(_ => execute(), ToParameterless(canExecute))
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
