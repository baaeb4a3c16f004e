/*
 * Bundles the rating config, the feedback config and an AppScore into one response object.
 */
using Renvetor.ElneLia.Mobile.Models.Models;

namespace Renvetor.ElneLia.Mobile.Core.Services.Response;

public class AppRatingConfigDetails
{
    public AppRatingConfig AppRatingConfig  { get; set; }

    public AppFeedbackConfig AppFeedbackConfig { get; set; }

    public AppScore AppScore { get; set; }
}
