/*
 * Declares submitting an app-rating response and fetching the rating configuration for a user and
 * device.
 */
namespace Renvetor.ElneLia.Mobile.Core.Services.Interfaces
{
    using Renvetor.ELLETEC.RestClient.Models;
    using Renvetor.ElneLia.Mobile.Core.Interfaces;
    using Renvetor.ElneLia.Mobile.Core.Services.Response;
    public interface IAppRatingService
    {
        /// <summary>
        /// Takes the whole services aggregate together with the score, the feedback text and the
        /// device details.
        /// </summary>
        Task<ServiceResponse<string>> SubmitUserResponse(IPowerSnapApiServices services, int score, string FeedbackText, string deviceDensity, string deviceType, string deviceId);
        Task<ServiceResponse<AppRatingConfigDetails>> AppRatingConfig(string userId, string deviceId);
    }
}
