/*
 * Exposes one synchronous query that returns the current AuthState.
 */
namespace Renvetor.ElneLia.Mobile.Core.Interfaces
{
    public interface IAuthManager
    {
        AuthState GetAuthState();
    }
}
