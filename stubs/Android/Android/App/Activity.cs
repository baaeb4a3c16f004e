// Stand-in for the phone: an activity. Instrumentation creates it and calls its lifecycle as Android would.
using Android.Content;
using Android.Content.PM;
using Android.OS;

namespace Android.App
{
    public class Activity : ContextWrapper
    {
        public Intent Intent { get; set; }

        public ScreenOrientation RequestedOrientation { get; set; }

        public Android.Views.Window Window { get; } = new Android.Views.Window();

        protected virtual void OnCreate(Bundle savedInstanceState)
        {
        }

        protected virtual void OnNewIntent(Intent intent)
        {
        }

        protected virtual void OnDestroy()
        {
        }

        public void Finish()
        {
            // The stand-in phone has nothing to close.
        }

        internal void Attach(Context context, Intent intent)
        {
            AttachBaseContext(context);
            Intent = intent;
        }

        internal static Activity Current { get; private set; }

        internal void PerformCreate(Bundle savedInstanceState)
        {
            Current = this;
            OnCreate(savedInstanceState);
        }

        internal void PerformNewIntent(Intent intent)
        {
            OnNewIntent(intent);
        }
    }
}
