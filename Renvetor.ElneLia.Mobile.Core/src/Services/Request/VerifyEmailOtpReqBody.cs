/*
 * Adds Otp to the inherited OperationName and UserInfo, so all three are serialized together.
 */
namespace Renvetor.ElneLia.Mobile.Core.Services.Request;

public class VerifyEmailOtpReqBody : SendEmailOtpReqBody
{
    public string Otp { get; set; }
}
