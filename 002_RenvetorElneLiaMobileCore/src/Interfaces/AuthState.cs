namespace Renvetor.ElneLia.Mobile.Core.Interfaces;

public enum AuthState
{
    LoginRequired,
    Valid,
    OtpRequired,
    AuthRequired
}
