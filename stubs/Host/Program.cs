// Phone stand-in host: starts the app on the stand-in phone as Android does (the application, then the launcher
// activity, whose start creates the app's window, then the screen shows it), prints the first page, then reads line
// commands on stdin.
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
                var services = IPlatformApplication.Current.Services;
                var app = IPlatformApplication.Current.Application;
                if (app.Handler == null)
                    app.Handler = new PhoneHandler(services);
                var activity = instrumentation.NewActivity(typeof(MainActivity), application, new Intent(application, typeof(MainActivity)));
                instrumentation.CallActivityOnCreate(activity, null);
                var window = Microsoft.Maui.Controls.Application.Current.Windows[0];
                if (((IWindow)window).Handler == null)
                    ((IWindow)window).Handler = new PhoneHandler(services);
                PhoneScreen.Show(window);
                ((IWindow)window).Activated();
                LineCommands.Execute("page");
            });
            return Phone.Printed();
        }
    }
}
