namespace Renvetor.ElneLia.Mobile.Core.Interfaces;

/// <summary>
/// What the user must do before the Files features. The pages name the same states in several ways: a signed-in user
/// is Valid, Authenticated or LoggedIn; one who must sign in again is LoginRequired, LoginInitiated or Expired.
/// </summary>
public enum AuthState
{
    LoginRequired,
    Valid,
    OtpRequired,
    AuthRequired,
    Authenticated = Valid,
    LoggedIn = Valid,
    LoginInitiated = LoginRequired,
    Expired = LoginRequired
}
