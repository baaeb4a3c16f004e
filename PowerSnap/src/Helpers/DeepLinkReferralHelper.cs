namespace PowerSnap.Helpers;

/// <summary>
/// The link of the file card that the last push notification opened (MainActivity keeps its values on App).
/// </summary>
public static class DeepLinkReferralHelper
{
    public static string GetCurrentReferralUri()
    {
        if (string.IsNullOrEmpty(App.OrderRefNum))
            return null;
        return $"powersnap://filecard?orderrefnum={Uri.EscapeDataString(App.OrderRefNum)}&type={Uri.EscapeDataString(App.Type ?? string.Empty)}&requestortype={Uri.EscapeDataString(App.RequestorType ?? string.Empty)}";
    }
}
