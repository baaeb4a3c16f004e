/*
 * Sends screen views, custom events, exceptions and user ids from Android to Firebase Analytics
 * and Crashlytics. The three LogEvent overloads all end in the dictionary version, which copies
 * each pair into an Android Bundle. Screen and event logging swallow any exception; exception
 * recording and user-id setting do not catch anything.
 */
using Firebase.Analytics;
using Firebase.Crashlytics;
using Java.Lang;

namespace PowerSnap.Platforms
{
    public class AnalyticsService : Renvetor.ElneLia.Mobile.Core.Services.Interfaces.IAnalyticsService
    {
        /// <summary>
        /// The event name is screenName itself, with the class under "screen_class"; the activity
        /// comes from MAUI's Platform.CurrentActivity, not the CrossCurrentActivity helper used
        /// below.
        /// </summary>
        public void SetScreenAndClassName(string screenName, string screenClassName)
        {
            try
            {
                FirebaseAnalytics firebaseAnalytics = FirebaseAnalytics.GetInstance(Microsoft.Maui.ApplicationModel.Platform.CurrentActivity);
                global::Android.OS.Bundle bundle = new global::Android.OS.Bundle();
                bundle.PutString("screen_class", screenClassName);
                firebaseAnalytics.LogEvent(screenName, bundle);
            }
            catch
            { 

            }
        }
        public void LogEvent(string eventId)
        {
            // A null dictionary makes the target overload log the event with no bundle.
            LogEvent(eventId, null);
        }

        public void LogEvent(string eventId, string paramName, string value)
        {
            LogEvent(eventId, new Dictionary<string, string>
            {
                { paramName, value }
            });
        }

        public void LogEvent(string eventId, IDictionary<string, string> parameters)
        {
            try
            {
                FirebaseAnalytics firebaseAnalytics = FirebaseAnalytics.GetInstance(Renvetor.ElneLia.Mobile.Core.Helpers.CrossCurrentActivity.Current as global::Android.App.Activity);
                if (parameters == null)
                {
                    firebaseAnalytics.LogEvent(eventId, null);
                    return;
                }

                var bundle = new global::Android.OS.Bundle();
                // Every value goes in as a string, so numeric parameters reach Firebase as text.
                foreach (var param in parameters)
                {
                    bundle.PutString(param.Key, param.Value);
                }

                firebaseAnalytics.LogEvent(eventId, bundle);
            }
            catch
            {

            }
        }

        public void LogFirebaseException(Exception ex)
        {
            // Crashlytics takes a Java Throwable, so the .NET exception is converted first.
            FirebaseCrashlytics.Instance.RecordException(Throwable.FromException(ex));
        }

        public void SetUserId(string userId)
        {
            // With no current activity, nothing is sent and App.UserIdSaved is left unchanged.
            if (Renvetor.ElneLia.Mobile.Core.Helpers.CrossCurrentActivity.Current != null)
            {
                FirebaseAnalytics firebaseAnalytics = FirebaseAnalytics.GetInstance((Renvetor.ElneLia.Mobile.Core.Helpers.CrossCurrentActivity.Current as global::Android.App.Activity).ApplicationContext);
                firebaseAnalytics.SetUserId(userId);
                FirebaseCrashlytics.Instance.SetUserId(userId);
                App.UserIdSaved = true;
            }
        }
    }
}
