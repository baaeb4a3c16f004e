/*
 * Request body for inviting teammates: the primary agent by int id and mobile number, a list of
 * Teammate contacts, an access flag and a status. It also carries the properties being shared,
 * user data for email, and ReInviteInfo describing an existing invitation by id, action, user and
 * int file id.
 */
using System;
using System.Collections.Generic;

namespace Renvetor.ElneLia.Mobile.Core.Services.Request
{
    public class TeamsInviteRequest
    {
        public int PrimaryAgentUserId { get; set; }
        public string PrimaryAgentMobileNumber { get; set; }
        /// <summary>
        /// A list, so one request can invite several teammates to the same set of properties.
        /// </summary>
        public List<Teammate> TeamAgents { get; set; }
        public bool IsFullAccess { get; set; }
        public string InviteStatus { get; set; }
        public List<TeamsProperties> PropertyInfo { get; set; }
        public UserInfoForEmail UserData { get; set; }
        public ReInviteInfo ReInviteInfo { get; set; }
    }

    public class Teammate
    {
        public string Name { get; set; }
        public string Email { get; set; }
        public string MobileNumber { get; set; }
    }

    public class TeamsProperties
    {
        public string OrderRefNumber { get; set; }
        public string PropertyAddress { get; set; }
        public string PropertyCityStateZip { get; set; }
    }

    public class ReInviteInfo
    {
        public string InvitationId { get; set; }
        public string Action { get; set; }
        public string UserId { get; set; }

        public int FileId { get; set; }
        public bool IsFullAccess { get; set; }
    }
}
