/*
 * Pending invites, an InviteExists flag read through StringToBoolConverter, and shared file info.
 */
using Renvetor.ELLETEC.Core.Common.Json;
using System.Text.Json.Serialization;

namespace Renvetor.ElneLia.Mobile.Core.Services.Response;

public class TeamsPendingInviteList
{
    public List<TeamsPendingInvite> PendingInvites { get; set; }

    [JsonConverter(typeof(StringToBoolConverter))]
    public bool InviteExists { get; set; }

    public List<FilesSharedInfo> FilesSharedInfo { get; set; }
}

/// <summary>
/// One agent's mobile number and name, with the files as a single string; request bodies and
/// TeamsOtpResponse use it too.
/// </summary>
public class FilesSharedInfo
{
    public string FileSharedAgentMobile { get; set; }

    public string FileList { get; set; }

    public string FileSharedAgentName { get; set; }
}
