/*
 * Request bodies for team features: fetching a user's team dashboard, acting on an invitation, and
 * checking an agent's access. TeamsInviteeAction can carry a full TeamsInviteRequest in
 * ReInviteReqData, so one action request may include everything an invite needs.
 * TeamsValidateAgentAccessRequest takes a single Teammate, while TeamsInviteRequest takes a list
 * of them.
 */
using System;
using System.Collections.Generic;

namespace Renvetor.ElneLia.Mobile.Core.Services.Request
{
    public class TeamsDashboardInfoRequest
    {
        public string UserId { get; set; }
    }

    public class TeamsInviteeAction{
        public string InvitationId { get; set; }
        public string Action { get; set; }
        public string UserId { get; set; }

        public string UserFullName { get; set; }
        public string InviteeAgentName { get; set; }

        public bool IsFullAccess { get; set; }
        public int FileId { get; set; }
        public string InviteeAgentMobileNumber { get; set; }
        public string InviteeAgentEmail { get; set; }
        public string InviteePropertyAddress { get; set; }

        public bool IsEmailorPhoneChanged { get; set; }

        public TeamsInviteRequest ReInviteReqData { get; set; }
    }

    public class TeamsValidateAgentAccessRequest
    {
        public int PrimaryAgentUserId { get; set; }
        public Teammate TeamAgents { get; set; }
        public bool IsFullAccess { get; set; }
        public List<TeamsProperties> PropertyInfo { get; set; }
    }
}
