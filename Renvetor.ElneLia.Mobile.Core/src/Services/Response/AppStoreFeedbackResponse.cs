/*
 * Feedback response with the same three properties as AppFeedbackConfig.
 */
namespace Renvetor.ElneLia.Mobile.Core.Services.Response;

public class AppStoreFeedbackResponse
{
    public bool FeedbackEnabled { get; set; }

    public int MinWootricScore { get; set; }

    public int ReviewPopupInterval { get; set; }
}
