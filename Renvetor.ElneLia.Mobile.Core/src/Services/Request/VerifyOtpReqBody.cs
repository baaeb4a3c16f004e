/*
 * Extends SendOtpReqBody with the code, so it sends everything SendOtpReqBody holds plus Otp.
 */
namespace Renvetor.ElneLia.Mobile.Core.Services.Request
{
  public  class VerifyOtpReqBody: SendOtpReqBody
    {
        public string Otp { get; set; }
    }
}
