// Phone stand-in host: a dispatcher timer whose ticks run on the phone's main thread.
namespace PowerSnap.Host
{
    public class PhoneDispatcherTimer : IDispatcherTimer
    {
        private readonly PhoneDispatcher _dispatcher;
        private Timer _timer;

        public PhoneDispatcherTimer(PhoneDispatcher dispatcher)
        {
            _dispatcher = dispatcher;
        }

        public TimeSpan Interval { get; set; }

        public bool IsRepeating { get; set; } = true;

        public bool IsRunning => _timer != null;

        public event EventHandler Tick;

        public void Start()
        {
            Stop();
            var period = IsRepeating ? Interval : Timeout.InfiniteTimeSpan;
            _timer = new Timer(_ => _dispatcher.DispatchTick(OnTick), null, Interval, period);
        }

        public void Stop()
        {
            _timer?.Dispose();
            _timer = null;
        }

        private void OnTick()
        {
            if (!IsRepeating)
                Stop();
            Tick?.Invoke(this, EventArgs.Empty);
        }
    }
}
