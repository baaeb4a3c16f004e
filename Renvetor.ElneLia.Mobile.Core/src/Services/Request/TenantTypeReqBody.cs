/*
 * Wraps one User under UserInfo; it has the same shape as UserReqBody.
 */
using Renvetor.ElneLia.Mobile.Models;

namespace Renvetor.ElneLia.Mobile.Core.Services.Request;

public class TenantTypeReqBody
{
    public User UserInfo { get; set; }
}
