/*
 * OTP result whose Status is a bool, unlike the string statuses in the other responses.
 */
namespace Renvetor.ElneLia.Mobile.Core.Services.Response;

public class OtpResponse
{
    public bool Status { get; set; }
}
