namespace Renvetor.ELLETEC.Mobile.Core.Infrastructure
{
    /// <summary>
    /// A command that ignores further taps while it runs and for a short time after it started, so that a double tap
    /// runs it once. A call with another parameter in that time (an entry's next letter) runs once the time has passed,
    /// with the latest parameter. <see cref="ResetTimer"/> lets it run again at once.
    /// </summary>
    public class CustomDelegateTimerCommand<T> : CustomDelegateCommand<T>
    {
        private readonly Func<bool> _canExecuteNow;
        private readonly Action _executed;
        private readonly Action<object> _onError;
        private bool _isRunning;
        private DateTime _lockedUntil = DateTime.MinValue;
        private T _lastParameter;
        private T _latestParameter;
        private bool _isWaiting;

        public CustomDelegateTimerCommand(Action<T> execute, Func<T, bool> canExecute = null)
            : base(execute, canExecute)
        {
        }

        public CustomDelegateTimerCommand(Func<T, Task> execute, Func<T, bool> canExecute = null)
            : base(execute, canExecute)
        {
        }

        /// <param name="canExecuteNow">Checked when the command is tapped; when it says no, the tap is ignored.</param>
        /// <param name="executed">Called after the method has run.</param>
        /// <param name="onError">Gets the exception the method throws; without it the exception goes on.</param>
        protected CustomDelegateTimerCommand(Func<T, Task> execute, Func<T, bool> canExecute, Func<bool> canExecuteNow, Action executed, Action<object> onError)
            : base(execute, canExecute)
        {
            _canExecuteNow = canExecuteNow;
            _executed = executed;
            _onError = onError;
        }

        /// <summary>
        /// How long after a tap further taps are ignored.
        /// </summary>
        public TimeSpan Interval { get; set; } = TimeSpan.FromMilliseconds(1000);

        public void ResetTimer()
        {
            _isRunning = false;
            _lockedUntil = DateTime.MinValue;
        }

        protected override async Task ExecuteAsync(T parameter)
        {
            if (_isRunning || DateTime.UtcNow < _lockedUntil)
            {
                if (!Equals(parameter, _lastParameter))
                {
                    RunLater(parameter);
                }
                return;
            }
            if (_canExecuteNow != null && !_canExecuteNow())
            {
                return;
            }
            _isRunning = true;
            _lockedUntil = DateTime.UtcNow + Interval;
            _lastParameter = parameter;
            try
            {
                await base.ExecuteAsync(parameter);
                _executed?.Invoke();
            }
            catch (Exception ex) when (_onError != null)
            {
                _onError(ex);
            }
            finally
            {
                _isRunning = false;
            }
        }

        /// <summary>
        /// Runs the command with the latest parameter once the time has passed (again later if it still runs then).
        /// </summary>
        private void RunLater(T parameter)
        {
            _latestParameter = parameter;
            var dispatcher = Application.Current?.Dispatcher ?? Dispatcher.GetForCurrentThread();
            if (_isWaiting || dispatcher == null)
            {
                return;
            }
            _isWaiting = true;
            var wait = _lockedUntil - DateTime.UtcNow;
            dispatcher.DispatchDelayed(wait > TimeSpan.Zero ? wait : Interval, () =>
            {
                _isWaiting = false;
                Execute(_latestParameter);
            });
        }
    }
}
