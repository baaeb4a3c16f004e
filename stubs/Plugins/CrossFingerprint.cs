// Stand-in for Plugin.Fingerprint (not served here): only the members the app calls.
// This device has no biometric sensor: biometrics are reported as not available and every
// authentication request ends as not available.
using System;
using System.Threading.Tasks;
using Plugin.Fingerprint.Abstractions;

namespace Plugin.Fingerprint;

/// <summary>
/// Entry point of the fingerprint plug-in.
/// </summary>
public static class CrossFingerprint
{
    public static FingerprintStandIn Current { get; } = new FingerprintStandIn();

    /// <summary>
    /// Android hands its activity here; the stand-in needs none.
    /// </summary>
    public static void SetCurrentActivityResolver(Func<object> resolver)
    {
    }
}

/// <summary>
/// Biometric authentication on a device without biometrics.
/// </summary>
public class FingerprintStandIn
{
    public Task<bool> IsAvailableAsync(bool allowAlternativeAuthentication = false)
    {
        return Task.FromResult(false);
    }

    public Task<FingerprintAuthenticationResult> AuthenticateAsync(AuthenticationRequestConfiguration authRequestConfig)
    {
        return Task.FromResult(new FingerprintAuthenticationResult
        {
            Status = FingerprintAuthenticationResultStatus.NotAvailable
        });
    }
}
