/*
 * Invite call result that holds only a status string.
 */
namespace Renvetor.ElneLia.Mobile.Core.Services.Response;

public class TeamsInviteResponse
{
    public string Status { get; set; }
}
