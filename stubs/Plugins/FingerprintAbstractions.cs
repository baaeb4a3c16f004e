// Stand-in for Plugin.Fingerprint (not served here): only the members the app calls.
namespace Plugin.Fingerprint.Abstractions;

/// <summary>
/// Title and reason shown in the biometric prompt.
/// </summary>
public class AuthenticationRequestConfiguration
{
    public AuthenticationRequestConfiguration(string title, string reason)
    {
        Title = title;
        Reason = reason;
    }

    public string Title { get; }

    public string Reason { get; }
}

/// <summary>
/// How a biometric authentication ended.
/// </summary>
public enum FingerprintAuthenticationResultStatus
{
    Succeeded,
    TooManyAttempts,
    NotAvailable
}

/// <summary>
/// The outcome of a biometric authentication.
/// </summary>
public class FingerprintAuthenticationResult
{
    public bool Authenticated => Status == FingerprintAuthenticationResultStatus.Succeeded;

    public FingerprintAuthenticationResultStatus Status { get; set; }
}
