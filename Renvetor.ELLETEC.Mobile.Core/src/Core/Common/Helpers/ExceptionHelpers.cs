using System;

namespace Renvetor.ELLETEC.Core.Common.Helpers
{
    public static class ExceptionHelpers
    {
        /// <summary>
        /// The exception at the bottom of the InnerException chain (the exception itself if it has none).
        /// </summary>
        public static Exception GetInnermostException(Exception exception)
        {
            while (exception?.InnerException != null)
            {
                exception = exception.InnerException;
            }
            return exception;
        }
    }
}
