namespace Renvetor.ELLETEC.Mobile.Core.Infrastructure
{
    /// <summary>
    /// An error a view model met, with what to do about it and how bad it is.
    /// </summary>
    public class ViewModelError
    {
        public enum ErrorAction
        {
            None,
            ShowAlert,
            AlertPopup,
            ShowMessage,
            ShowGlobal,
            ReportUi,
            ErrorComponent,
            Render,
            OkButton,
            Error,
            Dismiss,
            Cancel,
            StayOnPage,
            Stop,
            Exit,
            Ignore,
            Log
        }

        public enum ErrorSeverity
        {
            Normal,
            Informational,
            Warning,
            Moderate,
            Recoverable,
            Error,
            Exception,
            Critical,
            AppExit
        }

        public ViewModelError(string message, ErrorAction action, ErrorSeverity severity, string component, Exception exception)
        {
            Message = message;
            Action = action;
            Severity = severity;
            Component = component;
            Exception = exception;
        }

        public string Message { get; }

        public ErrorAction Action { get; }

        public ErrorSeverity Severity { get; }

        /// <summary>
        /// The part of the screen the error belongs to, e.g. "file_card".
        /// </summary>
        public string Component { get; }

        public Exception Exception { get; }
    }
}
