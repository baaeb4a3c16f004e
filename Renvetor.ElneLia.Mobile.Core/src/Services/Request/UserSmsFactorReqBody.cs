/*
 * Request body that wraps the whole User object for an SMS factor call.
 */
using Renvetor.ElneLia.Mobile.Models;

namespace Renvetor.ElneLia.Mobile.Core.Services.Request
{
    public class UserSmsFactorReqBody
    {
        public User UserInfo { get; set; }
    }
}
