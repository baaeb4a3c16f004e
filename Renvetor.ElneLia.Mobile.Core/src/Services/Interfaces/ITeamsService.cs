/*
 * Declares team-invitation operations: inviting and re-inviting an agent, loading dashboard info,
 * listing pending invites, actions by invitee and by invitor, and validating agent access. Most
 * methods take a request model with the User, device density and type, an access token and a
 * tenant type. Each returns a ServiceResponse wrapping a tuple of a response and an Error.
 */
namespace Renvetor.ElneLia.Mobile.Core.Services.Interfaces
{
    using Renvetor.ELLETEC.RestClient.Models;
    using Renvetor.ElneLia.Mobile.Core.Services.Request;
    using Renvetor.ElneLia.Mobile.Core.Services.Response;
    using Renvetor.ElneLia.Mobile.Models;
    using Renvetor.ElneLia.Mobile.Models.Models;

    public interface ITeamsService
    {
        Task<ServiceResponse<(TeamsInviteResponse teamsInviteResponse, Error error)>> TeamAgentInvite(TeamsInviteRequest teamsInviteRequest, string deviceDensity, string deviceType, User user, string accessToken, string tenantType);

        Task<ServiceResponse<(TeamsDashboardInfoResponse teamsDashboardInfoResponse, Error error)>> TeamsDashboardInfo(TeamsDashboardInfoRequest teamsDashboardInfoRequest, string deviceDensity, string deviceType, User user, string accessToken, string tenantType);

        /// <summary>
        /// The list comes back typed as object, so callers must cast it to the concrete type they
        /// expect.
        /// </summary>
        Task<ServiceResponse<(object teamsInvitationList, Error error)>> GetTeamsPendingInviteList(
          string status, string period, bool isShared, string accessToken, string tenantType, User user
          );

        /// <summary>
        /// The invitee acts on one invitation, identified by invitationId, with an action string.
        /// </summary>
        Task<ServiceResponse<(TeamsActionResponse teamsActionResponse, Error error)>> TeamsInviteeAction(string invitationId, string action, string accessToken, string tenantType, string deviceDensity, string deviceType, User user);

        /// <summary>
        /// Unlike its siblings, this takes no device details, access token or tenant type. It takes
        /// the re-invite request, a value map, the invitee's name and email, and a flag telling
        /// whether the email or phone changed.
        /// </summary>
        Task<ServiceResponse<(TeamsActionResponse teamsActionResponse, Error error)>> TeamsInvitorAction(TeamsInviteRequest reInviteInfo, Dictionary<string, object> invitationValues, string inviteeAgentName, string inviteeAgentEmail, bool isEmailorPhoneChanged, string action, User userInfo);

        /// <summary>
        /// Same shape as TeamAgentInvite, but takes the re-invite request.
        /// </summary>
        Task<ServiceResponse<(TeamsInviteResponse teamsInviteResponse, Error error)>> TeamAgentReInvite(TeamsInviteRequest teamsReInviteRequest, string deviceDensity, string deviceType, User user, string accessToken, string tenantType);

        Task<ServiceResponse<(TeamsValidateAgentAccessResponse teamsValidateAgentAccessResponse, Error error)>> TeamsValidateAgentAccess(TeamsValidateAgentAccessRequest teamsValidateAgentAccessRequest, string deviceDensity, string deviceType, User user, string accessToken, string tenantType);
    }
}
