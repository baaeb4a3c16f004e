// Stand-in for Plugin.StoreReview (not served here): only the members the app calls.
// It opens no app store: a review request only says that there is no store to open.
using System.Threading.Tasks;

namespace Plugin.StoreReview;

/// <summary>
/// Entry point of the store review plug-in.
/// </summary>
public static class CrossStoreReview
{
    public static StoreReviewStandIn Current { get; } = new StoreReviewStandIn();
}

/// <summary>
/// Asks the app store for an in-app review; here there is no store.
/// </summary>
public class StoreReviewStandIn
{
    public Task RequestReview(bool testMode)
    {
        System.Console.WriteLine("StoreReview stand-in: no app store here, no review requested.");
        return Task.CompletedTask;
    }
}
