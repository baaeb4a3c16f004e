// Phone stand-in host: starts the app on the stand-in phone as Android does (the application, then the launcher
// activity, whose start creates the app's window), shows the first page, then reads line commands on stdin.
using Android.App;
using Android.Content;

namespace PowerSnap.Host
{
    public static class Program
    {
        public static void Main(string[] args)
        {
            Phone.Echo = Console.Out;
            Launch();
            string line;
            while ((line = Console.ReadLine()) != null && line.Trim() != "quit")
                Phone.Execute(line);
        }

        /// <summary>
        /// Starts the app on the phone and returns what the screen shows first (the page and its view model's state).
        /// </summary>
        public static string Launch()
        {
            Phone.Start();
            Phone.Run(() =>
            {
                var instrumentation = new Instrumentation();
                var application = Instrumentation.NewApplication(typeof(MainApplication), Android.App.Application.Context);
                instrumentation.CallApplicationOnCreate(application);
                var app = IPlatformApplication.Current.Application;
                if (app.Handler == null)
                    app.Handler = new PhoneApplicationHandler(IPlatformApplication.Current.Services);
                var launcher = new Intent(application, typeof(MainActivity)) { Action = "android.intent.action.MAIN" };
                var activity = instrumentation.NewActivity(typeof(MainActivity), application, launcher);
                instrumentation.CallActivityOnCreate(activity, null);
                ((IWindow)Microsoft.Maui.Controls.Application.Current.Windows[0]).Activated();
                LineCommands.Execute("page");
            });
            return Phone.Printed();
        }
    }
}
