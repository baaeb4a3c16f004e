using System;

namespace Renvetor.ELLETEC.Core.Interface
{
    /// <summary>
    /// The app's logger: exceptions and info lines, tagged with the current screen and user.
    /// </summary>
    public interface ILogger
    {
        void LogException(Exception exception);

        void LogInfo(string source, string level, string message);

        void SetScreenAndClassName(string screenName, string className);

        void SetUserId(string userId);
    }
}
