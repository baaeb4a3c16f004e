using Renvetor.ELLETEC.Mobile.Core.Infrastructure;

namespace Renvetor.ELLETEC.Mobile.Core.Interfaces
{
    /// <summary>
    /// Collects the errors a view model meets and then shows them to the user at once.
    /// </summary>
    public interface IErrorService
    {
        void AddError(string message, ViewModelError.ErrorAction action = default, ViewModelError.ErrorSeverity severity = default, string component = "", object source = null, object data = null, Exception exception = null);

        Task ProcessErrors();
    }
}
