/*
 * Dashboard data: a full-access list, a file-level list, invite status filters and a resend limit
 * held as a string.
 */
using Microsoft.Maui.Graphics;
using Renvetor.ELLETEC.Core.Common.Json;
using Renvetor.ElneLia.Mobile.Models.Models;
using System.Text.Json.Serialization;

namespace Renvetor.ElneLia.Mobile.Core.Services.Response;

public class TeamsDashboardInfoResponse
{
    public List<FullAccessInfo> FullAccessData { get; set; }

    public List<FileLevelInfo> FileLevelData { get; set; }

    public List<TeamsFilters> FilterStatus { get; set; }

    public string ReSendInviteLimit { get; set; }
}

public class TeamsFilters
{
    public int InviteStatusRefId { get; set; }

    public string InviteStatus { get; set; }

    public bool IsActive { get; set; }

    /// <summary>
    /// CircleColor is a MAUI Color, and it is read and written through ColorConverter.
    /// </summary>
    [JsonConverter(typeof(ColorConverter))]
    public Color CircleColor { get; set; }
}
