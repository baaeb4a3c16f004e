using System.Diagnostics;
using PowerSnap.Interfaces;
using Renvetor.ElneLia.Mobile.Core.Services.Interfaces;

namespace PowerSnap.Services
{
    /// <summary>
    /// Writes log lines to the debug output and the console, and hands exceptions, screens and the user id on to the
    /// analytics service.
    /// </summary>
    public class AppLogger : IAppLogger
    {
        private readonly IAnalyticsService _analyticsService;

        public AppLogger(IAnalyticsService analyticsService)
        {
            _analyticsService = analyticsService;
        }

        public void LogException(Exception exception)
        {
            if (exception == null)
                return;
            Write("Error", exception.ToString());
            try
            {
                _analyticsService.LogFirebaseException(exception);
            }
            catch (Exception ex)
            {
                Write("Error", ex.Message);
            }
        }

        public void LogInfo(string source, string level, string message)
        {
            Write(level, $"{source}: {message}");
        }

        public void SetScreenAndClassName(string screenName, string screenClassName)
        {
            Write("Info", $"Screen {screenName} ({screenClassName})");
            _analyticsService.SetScreenAndClassName(screenName, screenClassName);
        }

        public void SetUserId(string userId)
        {
            if (!string.IsNullOrEmpty(userId))
                _analyticsService.SetUserId(userId);
        }

        private static void Write(string level, string message)
        {
            var line = $"[PowerSnap] {level}: {message}";
            Debug.WriteLine(line);
            Console.WriteLine(line);
        }
    }
}
