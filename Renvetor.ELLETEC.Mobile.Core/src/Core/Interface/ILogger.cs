using System;

namespace Renvetor.ELLETEC.Core.Interface
{
    /// <summary>
    /// The app's logger.
    /// </summary>
    public interface ILogger
    {
        void LogException(Exception exception);
    }
}
