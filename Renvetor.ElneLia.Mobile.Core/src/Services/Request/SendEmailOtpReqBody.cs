/*
 * Request body that sends an operation name and a user; VerifyEmailOtpReqBody extends it.
 */
using Renvetor.ElneLia.Mobile.Models;

namespace Renvetor.ElneLia.Mobile.Core.Services.Request;

public class SendEmailOtpReqBody
{
    public string OperationName { get; set; }

    public User UserInfo { get; set; }
}
