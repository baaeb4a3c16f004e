/*
 * Declares one-time-code flows for three channels: email (send and verify for a new User), mobile
 * number (send and verify), and Teams invitations (send or resend, then verify). Each method
 * returns a ServiceResponse wrapping a response paired with an Error.
 */
namespace  Renvetor.ElneLia.Mobile.Core.Services.Interfaces
{
    using Renvetor.ELLETEC.RestClient.Models;
    using Renvetor.ElneLia.Mobile.Core.Services.Request;
    using Renvetor.ElneLia.Mobile.Core.Services.Response;
    using Renvetor.ElneLia.Mobile.Models;
    using Renvetor.ElneLia.Mobile.Models.Models;

    public interface IOtpService
    {
        Task<ServiceResponse<(SendEmailOtpResponse sendOtpResponse, Error error)>> SendEmailOtp(string deviceDensity, string deviceType, User newUser);

        Task<ServiceResponse<(OtpResponse otpResponse, Error error)>> SendOtp(string mobileNumber, string deviceDensity, string deviceType, string userCode, string userId, string companyCode);

        Task<ServiceResponse<(OtpResponse otpResponse, Error error)>> VerifyOtp(string mobileNumber, string otp, string deviceDensity, string deviceType, string userCode, string userId, string companyCode);

        /// <summary>
        /// resendOtp selects between a first send and a resend for the same invitationId.
        /// </summary>
        Task<ServiceResponse<(OtpResponse otpResponse, Error error)>> TeamsSendOtp(string invitationId, bool resendOtp, string accessToken, string tenantType, string deviceDensity, string deviceType, User user);

        /// <summary>
        /// Returns a TeamsOtpResponse rather than the OtpResponse used by the other verify calls.
        /// </summary>
        Task<ServiceResponse<(TeamsOtpResponse otpResponse, Error error)>> TeamsVerifyOtp(string otp, string invitationId, string accessToken, string tenantType, string deviceDensity, string deviceType, User user);

        /// <summary>
        /// Takes deviceType before deviceDensity, the reverse of SendEmailOtp, so positional
        /// arguments must follow this order.
        /// </summary>
        Task<ServiceResponse<(SendEmailOtpResponse sendOtpResponse, Error error)>> VerifyEmailOtp(string deviceType, string deviceDensity, User newUser, string otp);
    }
}
