// Phone stand-in host: the phone's main (UI) thread, as MAUI's dispatcher and dispatcher provider.
using System.Collections.Concurrent;

namespace PowerSnap.Host
{
    /// <summary>
    /// One UI thread that runs queued work in order, with a synchronization context so that awaits come back to it.
    /// Every thread gets this dispatcher, as every thread of an app posts to the one main looper.
    /// </summary>
    public class PhoneDispatcher : IDispatcher, IDispatcherProvider
    {
        private readonly BlockingCollection<(Action Action, bool IsWork)> _queue = new BlockingCollection<(Action, bool)>();
        private readonly Thread _thread;
        private int _busy;
        private long _lastActivity = Environment.TickCount64;

        public PhoneDispatcher()
        {
            Context = new PhoneSynchronizationContext(this);
            _thread = new Thread(Loop) { IsBackground = true, Name = "phone main thread" };
            _thread.Start();
        }

        public SynchronizationContext Context { get; }

        public bool IsDispatchRequired => Thread.CurrentThread != _thread;

        /// <summary>True while work is queued, running, or due within a short delay.</summary>
        public bool IsBusy => Volatile.Read(ref _busy) > 0 || _queue.Count > 0;

        /// <summary>Milliseconds since the UI thread last started or finished a piece of work.</summary>
        public long IdleMilliseconds => Environment.TickCount64 - Interlocked.Read(ref _lastActivity);

        public bool Dispatch(Action action)
        {
            _queue.Add((action, true));
            return true;
        }

        /// <summary>Queues a timer's tick, which doesn't count as the app being at work.</summary>
        public void DispatchTick(Action tick)
        {
            _queue.Add((tick, false));
        }

        public bool DispatchDelayed(TimeSpan delay, Action action)
        {
            Interlocked.Increment(ref _busy);
            Task.Delay(delay).ContinueWith(_ =>
            {
                Dispatch(action);
                Interlocked.Decrement(ref _busy);
            });
            return true;
        }

        public IDispatcherTimer CreateTimer()
        {
            return new PhoneDispatcherTimer(this);
        }

        public IDispatcher GetForCurrentThread()
        {
            return this;
        }

        private void Loop()
        {
            SynchronizationContext.SetSynchronizationContext(Context);
            foreach (var (action, isWork) in _queue.GetConsumingEnumerable())
            {
                Interlocked.Increment(ref _busy);
                try
                {
                    action();
                }
                catch (Exception e)
                {
                    Phone.Print($"unhandled on the main thread: {e}");
                }
                finally
                {
                    if (isWork)
                        Interlocked.Exchange(ref _lastActivity, Environment.TickCount64);
                    Interlocked.Decrement(ref _busy);
                }
            }
        }
    }
}
