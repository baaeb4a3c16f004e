/*
 * Email OTP response that returns a status and the OTP, both as strings.
 */
namespace Renvetor.ElneLia.Mobile.Core.Services.Response;

public class SendEmailOtpResponse
{
    public string Status { get; set; }

    public string Otp { get; set; }
}
