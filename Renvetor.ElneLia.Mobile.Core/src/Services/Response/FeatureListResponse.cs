/*
 * Wraps a list of feedback feature models under Feature.
 */
using Renvetor.ElneLia.Mobile.Models.Models;

namespace Renvetor.ElneLia.Mobile.Core.Services.Response;

public class FeatureListResponse
{
    public List<FeedbackFeatureModel> Feature { get; set; }
}
