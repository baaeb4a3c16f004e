/*
 * Request body naming one order and one recipient by mobile number and email.
 */
namespace Renvetor.ElneLia.Mobile.Core.Services.Request
{
    public class IndividualMessageReqBody
    {
        public string OrderRefNum { get; set; }
        public string MobileNumber { get; set; }
        public string RecipientEmail { get; set; }
    }
}
