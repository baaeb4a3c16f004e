/*
 * Declares analytics calls: events with no, one or many string parameters, user and screen
 * identification, and exception logging.
 */
namespace Renvetor.ElneLia.Mobile.Core.Services.Interfaces
{
    public interface IAnalyticsService
    {
        void LogEvent(string eventId);

        /// <summary>
        /// Convenience form for an event with exactly one named parameter.
        /// </summary>
        void LogEvent(string eventId, string paramName, string value);

        void LogEvent(string eventId, IDictionary<string, string> parameters);

        void SetUserId(string userId);

        void SetScreenAndClassName(string screenName, string screenClassName);
        void LogFirebaseException(Exception ex);
    }
}
