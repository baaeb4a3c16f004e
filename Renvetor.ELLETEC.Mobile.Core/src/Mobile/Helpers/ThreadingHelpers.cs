namespace Renvetor.ELLETEC.Mobile.Core.Helpers
{
    /// <summary>
    /// Runs code on the UI thread through the app's dispatcher, or at once when the caller is already on it.
    /// </summary>
    public static class ThreadingHelpers
    {
        public static Task InvokeOnMainThreadAsync(Func<Task> action)
        {
            var dispatcher = GetDispatcher();
            if (dispatcher == null || !dispatcher.IsDispatchRequired)
            {
                return action();
            }
            return dispatcher.DispatchAsync(action);
        }

        public static Task InvokeOnMainThreadAsync(Action action)
        {
            var dispatcher = GetDispatcher();
            if (dispatcher == null || !dispatcher.IsDispatchRequired)
            {
                action();
                return Task.CompletedTask;
            }
            return dispatcher.DispatchAsync(action);
        }

        public static void InvokeOnMainThread(Action action)
        {
            var dispatcher = GetDispatcher();
            if (dispatcher == null || !dispatcher.IsDispatchRequired)
            {
                action();
            }
            else
            {
                dispatcher.Dispatch(action);
            }
        }

        private static IDispatcher GetDispatcher()
        {
            return Application.Current?.Dispatcher ?? Dispatcher.GetForCurrentThread();
        }
    }
}
