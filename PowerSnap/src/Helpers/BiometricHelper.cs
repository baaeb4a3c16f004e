/*
 * Wraps the fingerprint plugin for biometric sign-in. It reads the cached user's biometric setting
 * and checks whether the device can authenticate. It runs the authentication prompt on the main
 * thread while the caller awaits the outcome through a TaskCompletionSource. A TooManyAttempts
 * failure is kept in the static IsTooManyAttempts flag, so callers can inspect it after receiving
 * a false result.
 */
using Plugin.Fingerprint;
using Plugin.Fingerprint.Abstractions;
using Renvetor.ELLETEC.Mobile.Core.Helpers;
using Renvetor.ElneLia.Mobile.Core.Interfaces;

namespace PowerSnap.Helpers;

public static class BiometricHelper
{
    /// <summary>
    /// Resolved from the service locator on every access rather than stored.
    /// </summary>
    private static IPowerSnapApiServices PowerSnapServices
    {
        get
        {
            return ServiceHelper.GetService<IPowerSnapApiServices>();
        }
    }

    public static bool IsTooManyAttempts { get; set; } = false;
    
    public static BiometricStatus GetBiometricStatus()
    {
        var status = BiometricStatus.NotAllowed;
        if (PowerSnapServices.AppCache.State.UserInfo.BiometricEnabled)
        {
            status = BiometricStatus.Allowed;
        }
        return status;
    }

    public static async Task<bool> CheckBiometricAccess()
    {
        var result = await CrossFingerprint.Current.IsAvailableAsync(false);
        return result;
    }

    public static async Task<bool> GetBiometricAuthResult()
    {
        var biometricResult = false;
        try
        {
            var authentication = new AuthenticationRequestConfiguration("Authentication", "Fingerprint sign-in");
            // The prompt runs on the main thread; the completion source lets this method await
            // that result from whatever thread called it.
            var tcs = new TaskCompletionSource<bool>();

            ThreadingHelpers.InvokeOnMainThread(async () =>
            {
                try
                {
                var result = await CrossFingerprint.Current.AuthenticateAsync(authentication);

                if (result.Authenticated && result.Status == FingerprintAuthenticationResultStatus.Succeeded)
                {
                    biometricResult = true;
                }
                else
                {
                    // code "AuthenticationStatus.TooManyAttempts" means biometric authentication failed to authenticated by 5 attempts i.e face not recognized or finger not recognized.
                    // but not related to generic failure, canceled failures
                    if (result.Status == FingerprintAuthenticationResultStatus.TooManyAttempts)
                    {
                        IsTooManyAttempts = true;
                    }
                    else
                    {
                        IsTooManyAttempts = false;
                    }
                    biometricResult = false;
                }

                tcs.SetResult(biometricResult);
                }
                catch
                {
                    // An exception inside the prompt resolves the task with false, so the await
                    // below still completes.
                    tcs.TrySetResult(false);
                }
            });
            var result = await tcs.Task;
            return result;
        }
        catch
        {
            // Reached only if scheduling or awaiting throws; biometricResult is still false at
            // that point unless the prompt already succeeded.
            return biometricResult;
        }
    }
}
