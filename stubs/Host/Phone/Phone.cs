// Phone stand-in host: the phone under a MAUI app on plain net10.0. It sets MAUI's dispatcher and the device services
// that MAUI Essentials lacks here, answers permission checks and alerts, and stands in for the touch screen with line
// commands. The host program and the tests drive an app through it.
using System.Collections.Concurrent;
using System.Diagnostics;
using System.Reflection;
using System.Text;
using Microsoft.Maui.ApplicationModel;
using Microsoft.Maui.ApplicationModel.Communication;
using Microsoft.Maui.ApplicationModel.DataTransfer;
using Microsoft.Maui.Media;

namespace PowerSnap.Host
{
    public static class Phone
    {
        private static readonly object _lock = new object();
        private static readonly StringBuilder _printed = new StringBuilder();
        private static TaskCompletionSource<string> _pendingAlert;
        private static int _requestsInFlight;
        private static long _lastRequestEnd;
        private static readonly TimeSpan Quiet = TimeSpan.FromMilliseconds(500);
        private static readonly TimeSpan MaxWait = TimeSpan.FromSeconds(60);
        private static PhoneDispatcher _dispatcher;

        /// <summary>Answers for alerts and action sheets, taken in turn before any line is waited for (for tests).</summary>
        public static ConcurrentQueue<string> Answers { get; } = new ConcurrentQueue<string>();

        /// <summary>Where printed text also goes as it comes (the console for the host program).</summary>
        public static TextWriter Echo { get; set; }

        /// <summary>
        /// Sets up the phone once: the main thread, the device services, the patches that answer permissions and alerts.
        /// The phone's folder is POWERSNAP_PHONE_DIR if set, else a new temp folder.
        /// </summary>
        public static void Start()
        {
            lock (_lock)
            {
                if (_dispatcher != null)
                    return;
                _dispatcher = new PhoneDispatcher();
                DispatcherProvider.SetCurrent(_dispatcher);
                typeof(MainThread).GetMethod("SetCustomImplementation", BindingFlags.Static | BindingFlags.NonPublic)
                    .Invoke(null, new object[] { (Func<bool>)(() => !_dispatcher.IsDispatchRequired), (Action<Action>)(a => _dispatcher.Dispatch(a)) });

                var folder = Environment.GetEnvironmentVariable("POWERSNAP_PHONE_DIR");
                if (string.IsNullOrEmpty(folder))
                    folder = Path.Combine(Path.GetTempPath(), "powersnap-phone-" + Guid.NewGuid().ToString("N"));
                var fileSystem = new PhoneFileSystem(folder);
                // The app's documents folder is its own data folder, as on Android (downloads are saved there).
                Environment.SetEnvironmentVariable("XDG_DOCUMENTS_DIR", fileSystem.AppDataDirectory);
                var launcher = new PhoneLauncher();
                var picker = new PhonePicker(Path.Combine(folder, "Pictures"));
                SetService(typeof(DeviceInfo), new PhoneDeviceInfo());
                SetService(typeof(DeviceDisplay), new PhoneDeviceDisplay());
                SetService(typeof(AppInfo), new PhoneAppInfo());
                SetService(typeof(Connectivity), new PhoneConnectivity());
                SetService(typeof(FileSystem), fileSystem);
                SetService(typeof(Preferences), new PhoneStorage(Path.Combine(fileSystem.AppDataDirectory, "preferences.json")));
                SetService(typeof(SecureStorage), new PhoneStorage(Path.Combine(fileSystem.AppDataDirectory, "securestorage.json")));
                SetService(typeof(Launcher), launcher);
                SetService(typeof(Browser), launcher);
                SetService(typeof(Email), launcher);
                SetService(typeof(PhoneDialer), launcher);
                SetService(typeof(Map), launcher);
                SetService(typeof(Clipboard), new PhoneClipboard());
                SetService(typeof(Geolocation), new PhoneGeolocation());
                SetService(typeof(Geocoding), new PhoneGeocoding());
                SetService(typeof(WebAuthenticator), new PhoneWebAuthenticator());
                SetService(typeof(MediaPicker), picker);
                SetService(typeof(FilePicker), picker);
                PhonePatches.Apply();

                // Requests in flight, so that a command waits for the app's calls to the server.
                ActivitySource.AddActivityListener(new ActivityListener
                {
                    ShouldListenTo = source => source.Name == "System.Net.Http",
                    Sample = (ref ActivityCreationOptions<ActivityContext> _) => ActivitySamplingResult.PropagationData,
                    ActivityStarted = _ => Interlocked.Increment(ref _requestsInFlight),
                    ActivityStopped = _ =>
                    {
                        Interlocked.Exchange(ref _lastRequestEnd, Environment.TickCount64);
                        Interlocked.Decrement(ref _requestsInFlight);
                    }
                });
            }
        }

        /// <summary>Runs a function on the phone's main thread and returns its result.</summary>
        public static T Run<T>(Func<T> function)
        {
            if (!_dispatcher.IsDispatchRequired)
                return function();
            T result = default;
            Exception error = null;
            using var done = new ManualResetEventSlim();
            _dispatcher.Dispatch(() =>
            {
                try
                {
                    result = function();
                }
                catch (Exception e)
                {
                    error = e;
                }
                finally
                {
                    done.Set();
                }
            });
            done.Wait();
            if (error != null)
                throw new TargetInvocationException(error);
            return result;
        }

        /// <summary>Runs an action on the phone's main thread.</summary>
        public static void Run(Action action)
        {
            Run(() =>
            {
                action();
                return true;
            });
        }

        /// <summary>
        /// Runs one line command (or, while an alert is shown, answers it with the line), waits until the app is still
        /// and returns the text printed since the last command.
        /// </summary>
        public static string Execute(string line)
        {
            lock (_lock)
            {
                WaitUntilStill();
                var alert = Interlocked.Exchange(ref _pendingAlert, null);
                if (alert != null)
                    alert.SetResult(line.Trim());
                else
                    Run(() => LineCommands.Execute(line));
                WaitUntilStill();
                return Printed();
            }
        }

        /// <summary>Prints a line as the phone's screen or another app would show it.</summary>
        public static void Print(string text)
        {
            lock (_printed)
                _printed.AppendLine(text);
            Echo?.WriteLine(text);
        }

        /// <summary>Shows an alert's question and returns the answer: the next queued answer, else the next line.</summary>
        internal static Task<string> Ask(string question)
        {
            Print(question);
            if (Answers.TryDequeue(out var answer))
            {
                Print($"answer: {answer}");
                return Task.FromResult(answer);
            }
            var pending = new TaskCompletionSource<string>(TaskCreationOptions.RunContinuationsAsynchronously);
            _pendingAlert = pending;
            return pending.Task;
        }

        /// <summary>Returns and forgets the text printed since the last command.</summary>
        public static string Printed()
        {
            lock (_printed)
            {
                var text = _printed.ToString();
                _printed.Clear();
                return text;
            }
        }

        private static void WaitUntilStill()
        {
            var deadline = Environment.TickCount64 + (long)MaxWait.TotalMilliseconds;
            var quiet = (long)Quiet.TotalMilliseconds;
            while (Environment.TickCount64 < deadline)
            {
                if (_dispatcher.IsBusy || Volatile.Read(ref _requestsInFlight) > 0)
                {
                    Thread.Sleep(20);
                    continue;
                }
                if (Volatile.Read(ref _pendingAlert) != null)
                    return;
                if (_dispatcher.IdleMilliseconds >= quiet && Environment.TickCount64 - Interlocked.Read(ref _lastRequestEnd) >= quiet)
                    return;
                Thread.Sleep(20);
            }
            Print("(the app is still busy)");
        }

        private static void SetService(Type essentials, object implementation)
        {
            var hook = essentials.GetMethods(BindingFlags.Static | BindingFlags.NonPublic)
                .First(m => (m.Name == "SetCurrent" || m.Name == "SetDefault") && m.GetParameters().Length == 1);
            hook.Invoke(null, new[] { implementation });
        }
    }
}
