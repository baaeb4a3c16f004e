// Stand-in for the phone: the arguments of AndroidEnvironment.UnhandledExceptionRaiser.
namespace Android.Runtime
{
    public class RaiseThrowableEventArgs : EventArgs
    {
        public RaiseThrowableEventArgs(Exception exception)
        {
            Exception = exception;
        }

        public Exception Exception { get; }
    }
}
