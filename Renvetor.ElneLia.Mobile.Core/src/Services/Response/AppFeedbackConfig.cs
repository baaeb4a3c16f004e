/*
 * Feedback settings: an enable flag, a minimum score and a popup interval.
 * AppStoreFeedbackResponse has the same three properties.
 */
using Renvetor.ElneLia.Mobile.Models.Models;

namespace Renvetor.ElneLia.Mobile.Core.Services.Response;

public class AppFeedbackConfig
{
    public bool FeedbackEnabled { get; set; }

    public int MinWootricScore { get; set; }

    public int ReviewPopupInterval { get; set; }
}
