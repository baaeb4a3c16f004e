namespace Renvetor.ElneLia.Mobile.Shared.Helpers;

/// <summary>
/// Single app values kept by key in the device's secure storage (the contacts permission the user last gave).
/// </summary>
public static class AppPropertyHelpers
{
    /// <summary>The value kept under the key; null when none was kept.</summary>
    public static Task<string> GetValueFromSecureStorage(string key)
    {
        return SecureStorage.Default.GetAsync(key);
    }

    public static Task SetValueToSecureStorage(string key, string value)
    {
        return SecureStorage.Default.SetAsync(key, value);
    }
}
