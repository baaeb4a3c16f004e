/*
 * Request body for user feedback: who sends it, the feature it concerns by id, the text, extra
 * details and a contact.
 */
namespace Renvetor.ElneLia.Mobile.Core.Services.Request
{
    public class SendUsFeedbackReqBody
    {
        public string UserId { get; set; }
        public string FeatureTypeMasterId { get; set; }
        public string FeedbackText { get; set; }
        public string AdditionalDetails { get; set; }
        public string UserContactDetail { get; set; }
    }
}
