// Stand-in for the phone: a context of the one app that runs on the stand-in phone.
using Android.App;
using Android.Content.Res;
using Android.Locations;

namespace Android.Content
{
    public class Context
    {
        public const string NotificationService = "notification";

        public const string LocationService = "location";

        private static readonly ContentResolver PhoneContentResolver = new ContentResolver();

        private static readonly LocationManager PhoneLocationManager = new LocationManager();

        public virtual Resources Resources { get; private protected set; } = new Resources(new Configuration());

        public Context ApplicationContext => Android.App.Application.Context;

        public ContentResolver ContentResolver => PhoneContentResolver;

        public string PackageName => "renvetor.elletec.calculator.mobile";

        public object GetSystemService(string name)
        {
            return name switch
            {
                NotificationService => NotificationManager.Instance,
                LocationService => PhoneLocationManager,
                _ => null
            };
        }

        /// <summary>
        /// The stand-in phone opens nothing: it prints the intent it was asked to start.
        /// </summary>
        public void StartActivity(Intent intent)
        {
            Console.WriteLine($"[phone] startActivity {intent}");
        }

        public Context CreateConfigurationContext(Configuration overrideConfiguration)
        {
            return new Context { Resources = new Resources(overrideConfiguration) };
        }
    }
}
