// Phone stand-in host: the main thread's synchronization context, so that awaits on it resume on it.
namespace PowerSnap.Host
{
    public class PhoneSynchronizationContext : SynchronizationContext
    {
        private readonly PhoneDispatcher _dispatcher;

        public PhoneSynchronizationContext(PhoneDispatcher dispatcher)
        {
            _dispatcher = dispatcher;
        }

        public override void Post(SendOrPostCallback d, object state)
        {
            _dispatcher.Dispatch(() => d(state));
        }

        public override SynchronizationContext CreateCopy()
        {
            return this;
        }
    }
}
