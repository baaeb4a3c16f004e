/*
 * Request bodies for sending and checking a one-time code within team invitations. Each pairs its
 * OTP data with a ModalViewed record that names the invitation and the action. The verify version
 * adds the user id there, and TeamsVerifyOtpInfo adds the code next to the mobile number.
 */
using System;

namespace Renvetor.ElneLia.Mobile.Core.Services.Request
{
    public class TeamsSendOtpReqBody
    {
        public TeamsSendOtpInfo TeamsOtpInfo { get; set; }
        public SendModalViewed ModalViewed { get; set; }
    }


    public class TeamsSendOtpInfo
    {
        public string MobileNumber { get; set; }
    }

    public class TeamsVerifyOtpReqBody
    {
        public TeamsVerifyOtpInfo TeamsOtpInfo { get; set; }
        public VerifyModalViewed ModalViewed { get; set; }
    }

    public class TeamsVerifyOtpInfo
    {
        public string MobileNumber { get; set; }
        public string Otp { get; set; }
    }

    public class SendModalViewed {
        public string InvitationId { get; set; }
        public string Action { get; set; }
    }

    public class VerifyModalViewed
    {
        public string InvitationId { get; set; }
        public string Action { get; set; }
        public string UserId { get; set; }
    }
}
