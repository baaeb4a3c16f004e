using System.Diagnostics;
using Renvetor.ELLETEC.Mobile.Core.Infrastructure;
using Renvetor.ELLETEC.Mobile.Core.Interfaces;

namespace Renvetor.ELLETEC.Mobile.Core.Services
{
    /// <summary>
    /// Keeps the errors added since the last <see cref="ProcessErrors"/>, then shows each in an alert,
    /// except those that are only to be logged or ignored.
    /// </summary>
    public class ErrorService : IErrorService
    {
        private readonly IPopupInputService _popupInputService;
        private readonly List<ViewModelError> _errors = new List<ViewModelError>();

        public ErrorService(IPopupInputService popupInputService)
        {
            _popupInputService = popupInputService;
        }

        public void AddError(string message, ViewModelError.ErrorAction action = default, ViewModelError.ErrorSeverity severity = default, string component = "", object source = null, object data = null, Exception exception = null)
        {
            lock (_errors)
            {
                _errors.Add(new ViewModelError(message, action, severity, component, exception));
            }
        }

        public async Task ProcessErrors()
        {
            List<ViewModelError> errors;
            lock (_errors)
            {
                errors = new List<ViewModelError>(_errors);
                _errors.Clear();
            }
            foreach (var error in errors)
            {
                if (error.Exception != null || error.Action == ViewModelError.ErrorAction.Log)
                {
                    Trace.TraceError($"{error.Severity} {error.Component}: {error.Message} {error.Exception}");
                }
                if (error.Action == ViewModelError.ErrorAction.Log || error.Action == ViewModelError.ErrorAction.Ignore || string.IsNullOrWhiteSpace(error.Message))
                {
                    continue;
                }
                await _popupInputService.ShowMessageOkAlertPopup("Alert", error.Message, "OK");
            }
        }
    }
}
