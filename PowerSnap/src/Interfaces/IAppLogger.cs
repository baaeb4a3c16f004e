using Renvetor.ELLETEC.Core.Interface;

namespace PowerSnap.Interfaces
{
    /// <summary>
    /// The view models' logger: exceptions and info lines, plus the screen and user that analytics reports.
    /// </summary>
    public interface IAppLogger : ILogger
    {
        void LogInfo(string source, string level, string message);

        void SetScreenAndClassName(string screenName, string screenClassName);

        void SetUserId(string userId);
    }
}
