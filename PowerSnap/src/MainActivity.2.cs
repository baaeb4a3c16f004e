/*
 * Runs as the Android launcher activity and turns launch intents, notification extras and deep
 * links into analytics events, stored preferences and in-app navigation. OnCreate prepares the
 * process: it preloads assemblies, hooks entry handlers, sets the theme, records the static
 * instance, requests permissions and starts OneSignal tracking for the launch intent. OnCreate
 * does not call HandleIntent; only intents delivered later through OnNewIntent reach it.
 * HandleIntent sends notification extras to TrackIntentExtras or SetOneSignalValuesInPreference,
 * then checks the clipboard and redirects view intents. These paths share state only through
 * Preferences keys, such as the serialized custom properties and the clipboard status.
 */
using System.Reflection;
using System.Text.Json;
using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.Content.Res;
using Android.OS;
using Android.Views;
using AndroidX.Core.App;
using AndroidX.Core.Content;
using Firebase.Crashlytics;
using Microsoft.Maui;
using Microsoft.Maui.Handlers;
using PowerSnap.Managers;
using PowerSnap.Platforms.Android;
using PowerSnap.Services;
using Color = Microsoft.Maui.Graphics.Color;
using NotificationManager = PowerSnap.Managers.NotificationManager;
using Platform = Microsoft.Maui.ApplicationModel.Platform;


namespace PowerSnap
{
    /// <summary>
    /// SingleTop sends a relaunch to OnNewIntent while this activity is on top, instead of creating
    /// a new instance. The listed configuration changes (rotation, size, density, UI mode) are
    /// handled in place and do not recreate the activity. Both filters accept browsable VIEW
    /// intents: one uses the constant scheme, host and path prefix, the other the fixed
    /// "renvetormob" scheme and host.
    /// </summary>
    [Activity(Name = "com.renvetorholdings.mlspowersnap.mobile.MainActivity",
        Label = "MLS PowerSnap",
        Theme = "@style/Maui.MainTheme",
        MainLauncher = true,
        LaunchMode = LaunchMode.SingleTop,
        ConfigurationChanges = ConfigChanges.ScreenSize | ConfigChanges.Orientation |
                               ConfigChanges.UiMode | ConfigChanges.ScreenLayout |
                               ConfigChanges.SmallestScreenSize | ConfigChanges.Density)]
    [IntentFilter(
        new[] { Android.Content.Intent.ActionView },
        Categories = new[]
        {
            Android.Content.Intent.CategoryDefault,
            Android.Content.Intent.CategoryBrowsable
        },
        Label = PowerSnapConstants.PowerSnapToobarTitle,
        DataScheme = PowerSnapConstants.DataScheme,
        DataPathPrefix = PowerSnapConstants.DataPathPrefix,
        DataHost = PowerSnapConstants.DataHost
    )]
    [IntentFilter(new[] { Android.Content.Intent.ActionView },
        Categories = new[]
        {
            Android.Content.Intent.CategoryDefault,
            Android.Content.Intent.CategoryBrowsable
        },
        DataScheme = "renvetormob",
        DataHost = "renvetormlspowersnapmobile"
    )]


    public class MainActivity : MauiAppCompatActivity
    {
        // Assigned only in OnCreate, after base.OnCreate returns.
        private static MainActivity? _instance;

        // Reading this before OnCreate has assigned _instance throws InvalidOperationException, so
        // callers never receive null.
        public static MainActivity Instance =>
            _instance ?? throw new InvalidOperationException("MainActivity not initialized");

        // Everything before base.OnCreate is in place before MAUI builds its window and handlers,
        // and SetTheme must come before the window's views are created. Moving the handler mapping
        // or SetTheme after base.OnCreate would miss the first page.
        protected override void OnCreate(Bundle? bundle)
        {
            // Qlik workaround. Forces assembly metadata file to be bundled with app. (https://help.qlik.com/en-US/appintelligence/January2021/Content/AppIntelligence/ReportBuilder/xamarin-silent-crashes.htm)
            Assembly.Load("Renvetor.ElneLia.Mobile.Models, Version=1.0.0.0");
            Assembly.Load("Renvetor.ElneLia.Mobile.Core, Version=1.0.0.0");
            Assembly.Load("Renvetor.ElneLia.Mobile.Shared, Version=1.0.0.0");
            Assembly.Load("Renvetor.ElneLia.Mobile.Helpers, Version=1.0.0.0");

            // Device properties are collected first, before any later startup step can fail.
            LongCrashCollector longDeviceProperties = new LongCrashCollector(this);
            longDeviceProperties.GetDeviceProperties();

            // AppendToMapping runs for each EditTextHandler that gets mapped, so every platform
            // view gets its own OnTouchListener wrapping the handler and its virtual view. A later
            // SetOnTouchListener call on the same view would replace it.
            EditTextHandler.Mapper.AppendToMapping("TrailingIcon", (handler, view) =>
            {
                handler.PlatformView.SetOnTouchListener(new OnTouchListener(handler, view));
            });
            SetTheme(Resource.Style.Maui_MainTheme_NoActionBar);
            base.OnCreate(bundle);

            // Code that reads Instance while base.OnCreate is still running would throw, because
            // the field is set only here.
            _instance = this;

            // Only writes a log line; it has no effect on startup and swallows every exception.
            ValidateNoMissingNativeReFitNetWrapperLibrariesInCollection();

            RequestPermissions();

            // The task is not awaited, so OnCreate continues while tracking waits on its 3-second
            // delay. Failures are caught inside TrackOneSignal.
            _ = TrackOneSignal(Intent);
            Firebase.FirebaseApp.InitializeApp(this);
            // Window can be null, in which case the status bar colour is left unchanged.
            Window?.SetStatusBarColor(Color.FromArgb("#1A1A1A").ToAndroid());
        }


        // Tracking is discarded without awaiting, so it runs at the same time as HandleIntent and
        // neither waits for the other.
        protected override void OnNewIntent(Intent? intent)
        {
            base.OnNewIntent(intent);
            _ = TrackOneSignal(intent);
            HandleIntent(intent);
        }

        // Reads the "custom" string extra and turns escaped quotes (\") into plain quotes before
        // OneSignalManager.GetMessageData parses it. A null result becomes an empty MessageData,
        // so it goes through the same checks. At most two events are sent: an initiate event, then
        // a message-specific tracker event.
        private async Task TrackOneSignal(Intent? intent)
        {
            try
            {
                if (intent is null)
                {
                    return;
                }

                var extraas = intent.Extras;
                if (extraas is null || extraas.IsEmpty)
                {
                    return;
                }

                var m_custom = extraas.GetString("custom");
                m_custom = m_custom?.Replace("\\\"", "\"");

                var m_data = await OneSignalManager.GetMessageData(m_custom) ?? new MessageData();
                // Only messages with TabPageRequired true and a non-null MessageType go on to
                // tracking.
                if (m_data is not { TabPageRequired: true })
                    return;

                if (m_data.MessageType == null)
                    return;
                // The initiate event goes out 3 seconds after the intent arrives, whether or not
                // the message type later passes validation.
                await Task.Delay(3000);
                await Analytics.TrackEvent(OneSignalDeepLinkTrackers.InitiateOneSignal(m_data),
                    AnalyticsServiceProviderType.OneSignal);
                

                if (!OneSignalManager.IsValidMessageType(m_data.MessageType.TrackingMessageType))
                    return;

                // The agent id comes from Preferences, with 0 when it is unset, and is turned into
                // a string by appending "": 42 becomes "42".
                var tracker =
                    OneSignalDeepLinkTrackers.GetOneSignalTracker(m_data, Convert.ToInt32(Preferences.Get(
                                                                                              PowerSnapConstants
                                                                                                  .AuthorizationAgentIDKeyName,
                                                                                              default(int))) +
                                                                          "");

                // The tracker must also be a key of OneSignalTrackers; any other value sends
                // nothing.
                if (tracker == null ||
                    !OneSignalDeepLinkTrackers.OneSignalTrackers.ContainsKey(tracker))
                    return;
                await Analytics.TrackEvent(tracker, AnalyticsServiceProviderType.OneSignal);
            }
            catch (Exception)
            {
                // ignored
            }
        }

        // Handles two notification kinds. The first is new-lead notifications that need the tab
        // page, which navigate. The second is redirect-URL notifications, which show an action
        // sheet. When both conditions hold, the new-lead branch takes precedence.
        private async Task TrackIntentExtras(Bundle extras)
        {
            var customProperties = PowerSnap.Managers.NotificationManager.GetCustomProperties(extras);
            if (customProperties == null)
            {
                return;
            }

            if (customProperties is { TabPageRequired: true, NewLeadCount: > 0 })
            {
                if (Shell.Current != null)
                {
                    await Analytics.TrackEvent(PushNotificationConstants.TabPositioningEvent,
                        AnalyticsServiceProviderType.Firebase,
                        new Dictionary<string, object>
                        {
                            { "page_action", PushNotificationConstants.NewLeadCountMessage }
                        });
                    await PowerSnap.Managers.NotificationManager.ShowTabDetailsPageAsync(customProperties);
                }
                else
                {
                    // When Shell is not ready, navigation happens only if the properties stored by
                    // SetOneSignalValuesInPreference match this notification. With stored TargetID
                    // "15" and incoming "15", it navigates. With incoming "16", the stored JSON is
                    // cleared and nothing opens.
                    var currentCustomProperties = Preferences.Get(
                        PowerSnapConstants.PushCustomPropertiesPrefKey,
                        "");
                    if (string.IsNullOrEmpty(currentCustomProperties))
                        return;
                    var currentCustomPropertiesObject =
                        (CustomProperties?)JsonSerializer.Deserialize(currentCustomProperties,
                            typeof(CustomProperties));
                    if (currentCustomPropertiesObject == null)
                        return;

                    if (currentCustomPropertiesObject.TargetID != customProperties.TargetID)
                    {
                        Preferences.Set(PowerSnapConstants.PushCustomPropertiesPrefKey, string.Empty);
                        return;
                    }

                    await PowerSnap.Managers.NotificationManager.ShowTabDetailsPageAsync(customProperties);
                }
            }
            else if (customProperties is { RedirectToURL: not null })
            {
                // The action sheet waits on this source. HandleLinkPastingPushNotification
                // completes it on the secured path, and SetResult(true) completes it at once
                // otherwise.
                var taskCompletionSource = new TaskCompletionSource<bool>();
                var message = PushNotificationConstants.CopyLinkPushNotificationDeeplinkMessage;

                // Secured clipboard properties switch to the plain deeplink message, and later to
                // the GotoDeeplink button. Unsecured ones use the copy-link message and the
                // CopyAndOpenDeeplink button.
                if (customProperties.IsClipboardSecured)
                {
                    message = PushNotificationConstants.PushNotificationDeeplinkMessage;
                    var firebaseNotificationManager = new FirebaseNotificationManager();

                    await firebaseNotificationManager.HandleLinkPastingPushNotification(customProperties,
                        taskCompletionSource);
                }
                else
                {
                    taskCompletionSource.SetResult(true);
                }

                await taskCompletionSource.Task;

                // RedirectToURL fills {0} in the chosen message. The button text is picked by
                // comparing which message was selected.
                await Microsoft.Maui.Controls.Shell.Current.DisplayActionSheet(
                    string.Format(message, customProperties.RedirectToURL),
                    message != PushNotificationConstants.PushNotificationDeeplinkMessage 
                    ? PushNotificationConstants.CopyAndOpenDeeplink 
                    : PushNotificationConstants.GotoDeeplink, PowerSnap.Managers.NotificationManager.ActionCancel,
                    PowerSnap.Managers.NotificationManager.ActionOk ,
                    PowerSnap.Managers.NotificationManager.ActionClear);

                // The clipboard status is cleared after the sheet closes, whichever button was
                // pressed.
                Preferences.Set(PowerSnapConstants.ClipboardStatus, string.Empty);
            }
        }

        public void RequestPermissions()
        {
            // The four permissions are requested together with request code 0 on every OnCreate.
            ActivityCompat.RequestPermissions(this, new[]
            {
                Android.Manifest.Permission.Internet,
                Android.Manifest.Permission.ReadPhoneState,
                Android.Manifest.Permission.Camera,
                Android.Manifest.Permission.Vibrate
            }, 0);
        }

        // The order of steps matters. First, a click event is logged unless the intent carries
        // NavigatedFrom. Next, extras are tracked when DeliveryTypeCounter is present. Then they
        // are stored when TabPageRequired is present without NavigatedFrom. Intents with extras
        // stop unless their action is VIEW, while intents without extras always go on to the
        // clipboard check.
        private async void HandleIntent(Intent? intent)
        {
            if (intent is null)
            {
                return;
            }

            if (!intent.HasExtra(PowerSnapConstants.NavigatedFrom))
                await Analytics.TrackEvent(NotificationManager.GetTaClickedData(intent), AnalyticsServiceProviderType.Firebase);

            if (intent.Extras != null)
            {
                if (intent.HasExtra(PowerSnapConstants.DeliveryTypeCounter))
                    await TrackIntentExtras(intent.Extras);

                if (!intent.HasExtra(PowerSnapConstants.NavigatedFrom) && 
                    intent.HasExtra(PowerSnapConstants.TabPageRequired))
                    SetOneSignalValuesInPreference(intent.Extras);

                if (!string.Equals(intent.Action, Android.Content.Intent.ActionView))
                    return;
            }

            // Reached by VIEW intents and by any intent that has no extras.
            await CheckClipboard();

            // Check if the intent was created by the system to open the app from a deep link
            if (intent != null && string.Equals(intent.Action, Android.Content.Intent.ActionView))
            {
                // The deep link's data URI decides which app page opens.
                await NotificationManager.RedirectToAppPage(intent.Data);
            }
        }

        // Acts only when both clipboard handling and RPF deeplinks are enabled and the clipboard
        // holds a value that IsValidDeeplink accepts. The user must confirm before anything
        // happens. The ClipboardStatus written here is later reset by TrackIntentExtras.
        private async Task CheckClipboard()
        {
            var areRPFDeeplinksEnabled = NotificationManager.AreRPFDeeplinksEnabled();  

            if (!(NotificationManager.IsClipBoardEnabled() && areRPFDeeplinksEnabled))
                return;

            var deeplink = await Browser.GetClipboardValue();

            if (!NotificationManager.IsValidDeeplink(deeplink))
                return;

            string displayMessage = $"Clipboard found the following Deeplink to navigate within the app. Do you want to Goto to this \n\n  '{deeplink}'";
            var result = await NotificationManager.GetStatusFromUserForClipBoardValidation(displayMessage);

            if (!result)
                return;

            // A confirmed deeplink without Data is ignored, so no status is stored and no
            // navigation happens.
            if (deeplink is { Data: {  } }) {
                Preferences.Set(PowerSnapConstants.ClipboardStatus, deeplink.Data.ToString());
                NotificationManager.HandleDeeplink(deeplink);
            }
        }
       

        // Stores the notification target as an int and the target id both as a parsed int and as
        // the raw string, so TargetID must be numeric.
        private void SetOneSignalValuesInPreference(Bundle extras)
        {
            var customProperties = NotificationManager.GetCustomProperties(extras);
            if (customProperties == null)
                return;

            Preferences.Set(PowerSnapConstants.NotificationNavigateTarget, (int)customProperties.NotifcationTarget);
            Preferences.Set(PowerSnapConstants.NotificationTargetId, int.Parse(customProperties.TargetID));
            Preferences.Set(PowerSnapConstants.PushContactID, customProperties.TargetID);

            // The full JSON is written only for new-lead notifications when none is stored yet.
            // The first one stays until TrackIntentExtras clears it on a TargetID mismatch.
            if (customProperties.NewLeadCount > 0)
            {
                var setCustomProperties = Preferences.Get(PowerSnapConstants.PushCustomPropertiesPrefKey, "");
                var isValid = string.IsNullOrEmpty(setCustomProperties);
                if (isValid)
                {
                    Preferences.Set(
                        PowerSnapConstants.PushCustomPropertiesPrefKey,
                        JsonSerializer.Serialize(customProperties));
                }
            }
        }

        // Logs whether the config file exists in the OBB directory, or in the Personal folder when
        // GetObbDir returns null. Nothing else depends on the result.
        private void ValidateNoMissingNativeReFitNetWrapperLibrariesInCollection()
        {
            try
            {
                if (this.BaseContext != null)
                {
                    var directory = this.BaseContext.GetObbDir()?.ToString() ?? System.Environment.GetFolderPath(System.Environment.SpecialFolder.Personal);
                    string path = System.IO.Path.Combine(directory, "RFTP2021.Mobile.ReFitNet.Config.bin");
                    PowerSnap.Services.ScrubHelper.LogInfo("NOT A CRASH: [ValidateNoMissingNativeReFit.NetWrapperLibrariesInCollection] - we expect a file not found, this is a notification only\r\nFile.Exists(" + path + "): " + File.Exists(path));
                }
                else
                {
                    PowerSnap.Services.ScrubHelper.LogInfo("NOT A CRASH: [ValidateNoMissingNativeReFit.NetWrapperLibrariesInCollection] - this (this.BaseContext) shouldn't be null");
                }
            }
            catch { }
        }
    }
}
