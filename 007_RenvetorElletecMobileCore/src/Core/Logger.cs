using System;
using System.Diagnostics;
using Renvetor.ELLETEC.Core.Interface;

namespace Renvetor.ELLETEC.Core
{
    /// <summary>
    /// Writes log lines to the trace listeners, each tagged with the screen, class and user last set.
    /// </summary>
    public class Logger : ILogger
    {
        private string _screenName;
        private string _className;
        private string _userId;

        public void LogException(Exception exception)
        {
            Write("Error", exception?.ToString());
        }

        public void LogInfo(string source, string level, string message)
        {
            Write(level, $"{source}: {message}");
        }

        public void SetScreenAndClassName(string screenName, string className)
        {
            _screenName = screenName;
            _className = className;
        }

        public void SetUserId(string userId)
        {
            _userId = userId;
        }

        private void Write(string level, string text)
        {
            Trace.WriteLine($"{DateTime.Now:O} [{level}] [{_screenName}/{_className}] [user {_userId}] {text}");
        }
    }
}
