/*
 * Request body that holds only a mobile number.
 */
namespace Renvetor.ElneLia.Mobile.Core.Services.Request;

public class SendOtpReqBody
{
    public string MobileNumber { get; set; }
}
