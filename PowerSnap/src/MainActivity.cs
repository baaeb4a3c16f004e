/*
 * Android launcher activity that hosts the MAUI app. OnCreate forces light theme, hands this
 * activity to helpers that need one, starts Firebase and Crashlytics, checks Play Services, sets
 * up a notification channel and hooks three global exception sources that all lead to
 * HandleException. Intent extras from a notification or the documentlinking link are copied into
 * static App fields and turned into WeakReferenceMessenger sends that shared app code handles.
 * OnNewIntent repeats the notification step while the activity runs, and OnDestroy unhooks the
 * exception handlers.
 */
using System;
using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.OS;
using PowerSnap.Services;
using AndroidX.Core.App;
using Android.Runtime;
using Firebase.Crashlytics;
using Java.Lang;
using CommunityToolkit.Mvvm.Messaging;
using CommunityToolkit.Mvvm.Messaging.Messages;
using PowerSnap.Controls;
using Android.Gms.Common;
using AndroidX.Core.Content;
using Android.Provider;
using Android.Util;
using Android.Content.Res;
using AndroidX.AppCompat.App;
using Microsoft.Maui.Controls.PlatformConfiguration.AndroidSpecific;
using Plugin.Fingerprint;
using Android.Views;

namespace PowerSnap
{
    [Activity(Theme = "@style/Maui.SplashTheme", MainLauncher = true, ConfigurationChanges = ConfigChanges.ScreenSize | ConfigChanges.Orientation | ConfigChanges.UiMode | ConfigChanges.ScreenLayout | ConfigChanges.SmallestScreenSize | ConfigChanges.Density, ScreenOrientation = ScreenOrientation.Portrait)]
    [IntentFilter(new[] { Intent.ActionView }, Categories = new[] { Intent.CategoryDefault, Intent.CategoryBrowsable }, 
        DataScheme = "documentlinking", DataHost = "documentlinking"
        )]
    public class MainActivity : MauiAppCompatActivity
    {
        public const string Tag = "MainActivity";
        // Also used as the channel's visible name in CreateNotificationChannel.
        internal static readonly string Channel_Id = "my_notification_channel";
        // Set in OnCreate; the OrientationPortrait handler reads it when the message arrives, not
        // when it registers.
        internal static MainActivity Instance { get; private set; }
        protected override void OnCreate(Bundle savedInstanceState)
        {
            // A failure at any step is logged and sent to Crashlytics instead of crashing the
            // launch, but the steps after it are skipped.
            try
            {
                base.OnCreate(savedInstanceState);
                // Light mode is set both for MAUI and for AppCompat, so a system dark theme
                // changes neither layer.
                Microsoft.Maui.Controls.Application.Current.UserAppTheme = Microsoft.Maui.ApplicationModel.AppTheme.Light;
                AppCompatDelegate.DefaultNightMode = (int)AppCompatDelegate.ModeNightNo;  // Default to Day Mode
                Instance = this;
                //If ShellPage has routed to Document Linking, Wait for ShellPage to be pushed completely to stack.
                //If the Intent here is not null, that means the MainPage hasn't routed to the ShellPage yet.
                if (Intent.Extras != null && Intent.DataString != null)
                {
                    // A launch with both extras and a link URL counts as a document link. If an
                    // earlier OnCreate in this process already finished, the return skips all
                    // setup below, which has already run.
                    App.DocLinkReceived = true;
                    WeakReferenceMessenger.Default.Send("", "NavigatetoFilePage");
                    if (App.OnCreateComplete)
                        return;
                }
                //Check messenger for Orientation
                if (!WeakReferenceMessenger.Default.IsRegistered<string, string>("", "OrientationPortrait"))
                {
                    WeakReferenceMessenger.Default.Register<string, string>("", "OrientationPortrait", (sender, arg) =>
                    {
                        if (Instance != null)
                            Instance.RequestedOrientation = ScreenOrientation.Portrait;
                    });

                }
                //Check messenger for Animation
                if (!WeakReferenceMessenger.Default.IsRegistered<string, string>("", "CheckSystemAnimation"))
                {
                    // Lets shared code recompute the flag on request, because the user can change
                    // these settings while the app runs.
                    WeakReferenceMessenger.Default.Register<string, string>("", "CheckSystemAnimation", (sender, arg) =>
                    {
                        App.SystemAnimationDisabled = CheckSystemAnimation();
                    });
                }
                if (Intent.Extras != null)
                {
                    foreach (var key in Intent.Extras.KeySet())
                    {
                        if (key != null)
                        {
                            // GetString gives null for extras that are not strings, so those log
                            // with an empty value.
                            var value = Intent.Extras.GetString(key);
                            Log.Debug(Tag, "Key: {0} Value: {1}", key, value);
                        }
                    }
                }
                // For example, a density of 2.75 is stored as "2.75". Every idiom other than
                // Phone, tablet or not, is stored as "tablet".
                App.DeviceDensity = DeviceDisplay.MainDisplayInfo.Density.ToString();
                App.DeviceType = DeviceInfo.Idiom == DeviceIdiom.Phone ? "phone" : "tablet";
                Platforms.DisplayHeights.Activity = this;
                Renvetor.ElneLia.Mobile.Core.Helpers.CrossCurrentActivity.Current = this;
                CrossFingerprint.SetCurrentActivityResolver(() => this);
                // Firebase must start before the Crashlytics calls below. SendUnsentReports
                // uploads reports saved by earlier crashes.
                Firebase.FirebaseApp.InitializeApp(ApplicationContext);
                FirebaseCrashlytics.Instance.SetCrashlyticsCollectionEnabled(true);
                FirebaseCrashlytics.Instance.SendUnsentReports();
                // The result is ignored. An error the user cannot resolve calls Finish, yet the
                // rest of OnCreate still runs.
                IsPlayServicesAvailable();
                CreateNotificationChannel();
                App.SystemAnimationDisabled = CheckSystemAnimation();
                // Added on every OnCreate and removed in OnDestroy, so a recreated activity does
                // not stack duplicate handlers.
                AppDomain.CurrentDomain.UnhandledException += CurrentDomainOnUnhandledException;
                System.Threading.Tasks.TaskScheduler.UnobservedTaskException += TaskSchedulerOnUnobservedTaskException;
                AndroidEnvironment.UnhandledExceptionRaiser += AndroidEnvironmentOnUnhandledException;
                // The native window and the MAUI setting both use resize, so the keyboard shrinks
                // the layout rather than panning it.
                Window.SetSoftInputMode(SoftInput.AdjustResize);
                Microsoft.Maui.Controls.Application.Current.On<Microsoft.Maui.Controls.PlatformConfiguration.Android>().UseWindowSoftInputModeAdjust(WindowSoftInputModeAdjust.Resize);
                //If ShellPage is already in navigation stack & activity is resumed with Dashboardpage.Navigation.
                if (Intent.Extras != null)
                {
                    // Notification case. The values are copied before App receives the
                    // NavigatetoAppxaml message, which it can then read.
                    App.ShellNavigate = false;
                    App.OrderRefNum = Intent?.Extras.GetString("orderrefnum");
                    App.Type = Intent?.Extras.GetString("type");
                    App.RequestorType = Intent?.Extras.GetString("requestortype");
                    WeakReferenceMessenger.Default.Send((App)Microsoft.Maui.Controls.Application.Current, "NavigatetoAppxaml");
                }
                // Set last, so the early return above applies only after a full setup.
                App.OnCreateComplete = true;
            }
            catch (System.Exception ex)
            {
                Log.Error(Tag, ex.ToString());
                LogUnhandledException(ex);
            }
        }
        protected override void OnDestroy()
        {
            AppDomain.CurrentDomain.UnhandledException -= CurrentDomainOnUnhandledException;
            System.Threading.Tasks.TaskScheduler.UnobservedTaskException -= TaskSchedulerOnUnobservedTaskException;
            AndroidEnvironment.UnhandledExceptionRaiser -= AndroidEnvironmentOnUnhandledException;
            base.OnDestroy();
        }
        private bool CheckSystemAnimation()
        {
            // True only when all three global scales are exactly 0. A missing setting defaults to
            // 1 and counts as enabled, so for example 0, 0 and 0.5 give false.
            return Settings.Global.GetFloat(ContentResolver, "animator_duration_scale", 1) == 0
                   && Settings.Global.GetFloat(ContentResolver, "window_animation_scale", 1) == 0
                   && Settings.Global.GetFloat(ContentResolver, "transition_animation_scale", 1) == 0;
        }
        // The empty catch keeps the handler itself from throwing while it handles another
        // exception. The two handlers below follow the same pattern.
        private void AndroidEnvironmentOnUnhandledException(object sender, RaiseThrowableEventArgs e)
        {
            try
            {
                var exception = e.Exception;
                HandleException(exception);
            }
            catch
            {
                // suppress
            }
        }

        private void TaskSchedulerOnUnobservedTaskException(object sender, System.Threading.Tasks.UnobservedTaskExceptionEventArgs e)
        {
            try
            {
                var exception = e.Exception;
                HandleException(exception);
            }
            catch
            {
                // suppress
            }
        }

        private void CurrentDomainOnUnhandledException(object sender, UnhandledExceptionEventArgs e)
        {
            try
            {
                var exception = (System.Exception)e.ExceptionObject;
                // IsTerminating is passed on, so client state is saved only when the runtime
                // reports that the process is ending.
                HandleException(exception, e.IsTerminating);
            }
            catch
            {
                // suppress
            }
        }

        // When terminating, the cached ClientState is saved and waited on through
        // Task.Run(...).Wait(), so the save finishes before the process ends. Then the innermost
        // exception is added as an error with the Log action and Error severity, errors are
        // processed and Crashlytics reports are flushed. Every failure here is swallowed.
        private static void HandleException(System.Exception ex, bool isTerminating = false)
        {
            //Save State of Client
            try
            {
                if (isTerminating)
                    System.Threading.Tasks.Task.Run(() => Helpers.ServiceHelper.GetService<Renvetor.ElneLia.Mobile.Core.Interfaces.IAppCacheService<Renvetor.ElneLia.Mobile.Core.Services.Infrastructure.ClientState>>().Save()).Wait();
                //Record Exception
                System.Exception innerException = Renvetor.ELLETEC.Core.Common.Helpers.ExceptionHelpers.GetInnermostException(ex);
                Helpers.ServiceHelper.GetService<Renvetor.ELLETEC.Mobile.Core.Interfaces.IErrorService>()
                    .AddError(innerException.Message, Renvetor.ELLETEC.Mobile.Core.Infrastructure.ViewModelError.ErrorAction.Log, Renvetor.ELLETEC.Mobile.Core.Infrastructure.ViewModelError.ErrorSeverity.Error, "", null, null, innerException);
                //Process Error
                Helpers.ServiceHelper.GetService<Renvetor.ELLETEC.Mobile.Core.Interfaces.IErrorService>().ProcessErrors();
                FirebaseCrashlytics.Instance.SendUnsentReports();
            }
            catch
            {
            }
        }
        // Returns true only on Success. A user-resolvable error is just logged, any other error
        // also finishes the activity, and an exception gives false.
        public bool IsPlayServicesAvailable()
        {
            try
            {
                int resultCode = GoogleApiAvailability.Instance.IsGooglePlayServicesAvailable(this);
                if (resultCode != ConnectionResult.Success)
                {
                    if (GoogleApiAvailability.Instance.IsUserResolvableError(resultCode))
                        Log.Debug(Tag, GoogleApiAvailability.Instance.GetErrorString(resultCode));
                    else
                    {
                        Log.Debug(Tag, "This device is not supported");
                        Finish();
                    }
                    return false;
                }
                else
                {
                    Log.Debug(Tag, "Google Play Services is available.");
                    return true;
                }
            }
            catch
            {
                return false;
            }
        }
        private void CreateNotificationChannel()
        {
            try
            {
                // The permission request is not awaited, and its result does not affect channel
                // creation below. Request code 0 is not checked anywhere in this class.
                if (ContextCompat.CheckSelfPermission(this, Android.Manifest.Permission.PostNotifications) != Permission.Granted)
                {
                    // Request the permission
                    ActivityCompat.RequestPermissions(this, new[] { Android.Manifest.Permission.PostNotifications }, 0);
                }
                // Before API 26 only the permission step above runs.
                if (Build.VERSION.SdkInt < BuildVersionCodes.O)
                {
                    // Notification channels are new in API 26 (and not a part of the
                    // support library). There is no need to create a notification
                    // channel on older versions of Android.
                    return;
                }
                var name = Channel_Id;
                var description = string.Empty;
                var channel = new NotificationChannel(Channel_Id, name, NotificationImportance.Default)
                {
                    Description = description
                };
                var notificationManager = (NotificationManager)GetSystemService(NotificationService);
                notificationManager.CreateNotificationChannel(channel);
            }
            catch
            {
            }
        }
        // Resets the configuration to defaults and pins the font scale at 1, so the system font
        // size does not enlarge the app's text. The real density dpi is written back after the
        // reset. If anything throws, the error is swallowed.
        protected override void AttachBaseContext(Context @base)
        {
            try
            {
                var config = @base.Resources.Configuration;
                config.SetToDefaults();
                config.FontScale = 1f;
                var defaultDisplayMetrics = new DisplayMetrics();
                defaultDisplayMetrics.ScaledDensity = config.FontScale * defaultDisplayMetrics.Density;
                config.DensityDpi = (int)@base.Resources.DisplayMetrics.DensityDpi;
                var context = @base.CreateConfigurationContext(config);
                base.AttachBaseContext(context);
            }
            catch
            {
            }
        }
        protected override void OnNewIntent(Intent? intent)
        {
            try
            
            {
                base.OnNewIntent(intent);
                
                // Runs when a new intent reaches the running activity. Only intents whose extras
                // carry a "type" string lead to navigation.
                var type = intent?.Extras?.GetString("type");
                /*If the intent extras is null then there is no notification intent.*/
                if (intent?.Extras != null && type != null)
                {
                    // Unlike OnCreate, a missing order reference becomes an empty string, not
                    // null.
                    App.OrderRefNum = intent?.Extras.GetString("orderrefnum") ?? string.Empty;
                    App.Type = intent?.Extras.GetString("type");
                    App.RequestorType = intent?.Extras.GetString("requestortype");
                    WeakReferenceMessenger.Default.Send((App)Microsoft.Maui.Controls.Application.Current, "NavigatetoAppxaml");
                }
            }
            catch
            {
            }
        }

        internal static void LogUnhandledException(System.Exception exception)
        {
            try
            {
                // Converted to a Java Throwable because Crashlytics records Java exceptions. The
                // record is non-fatal and does not end the app.
                FirebaseCrashlytics.Instance.RecordException(Java.Lang.Throwable.FromException(exception));
            }
            catch
            {
                // suppress exceptions
            }
        }
    }
}
