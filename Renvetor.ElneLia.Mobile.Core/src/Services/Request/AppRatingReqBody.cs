/*
 * Request body for submitting an app rating: the user, an integer score, free-text feedback and a
 * device id.
 */
namespace Renvetor.ElneLia.Mobile.Core.Services.Request
{
    public class AppRatingReqBody
    {
        public string UserId { get; set; }
        public int Score { get; set; }
        public string Feedback { get; set; }
        public string DeviceId { get; set; }
    }
}
