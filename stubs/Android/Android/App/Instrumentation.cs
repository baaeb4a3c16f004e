// Stand-in for the phone: what Android does to start the app, for the host program and tests to call:
// create the application and the launcher activity, attach their contexts and run their OnCreate.
using Android.Content;
using Android.OS;
using Android.Runtime;

namespace Android.App
{
    public class Instrumentation
    {
        public static Application NewApplication(Type applicationClass, Context context)
        {
            var application = (Application)Activator.CreateInstance(applicationClass, IntPtr.Zero, JniHandleOwnership.DoNotTransfer);
            application.Attach(context);
            return application;
        }

        public void CallApplicationOnCreate(Application application)
        {
            application.OnCreate();
        }

        public Activity NewActivity(Type activityClass, Context context, Intent intent)
        {
            var activity = (Activity)Activator.CreateInstance(activityClass);
            activity.Attach(context, intent);
            return activity;
        }

        public void CallActivityOnCreate(Activity activity, Bundle icicle)
        {
            activity.PerformCreate(icicle);
        }

        public void CallActivityOnNewIntent(Activity activity, Intent intent)
        {
            activity.PerformNewIntent(intent);
        }
    }
}
