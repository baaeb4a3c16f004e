/*
 * Wraps one User under UserInfo; it has the same shape as TenantTypeReqBody.
 */
using Renvetor.ElneLia.Mobile.Models;

namespace Renvetor.ElneLia.Mobile.Core.Services.Request;

public class UserReqBody
{
    public User UserInfo { get; set; }
}
