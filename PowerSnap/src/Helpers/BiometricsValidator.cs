using Renvetor.ElneLia.Mobile.Core.Interfaces;

namespace PowerSnap.Helpers;

/// <summary>
/// Biometric sign-in (and the features behind the Files sign-in) is "Active" once the user has signed in to a tenant.
/// </summary>
public static class BiometricsValidator
{
    public static string Check(IPowerSnapApiServices services)
    {
        var state = services.AppCache.State;
        return !string.IsNullOrEmpty(state.AuthInfo?.AccessToken) && state.CurrentTenantDetails != null ? "Active" : "Inactive";
    }
}
