/*
 * Holds a single integer badge total.
 */
namespace Renvetor.ElneLia.Mobile.Core.Services.Response;

public class TotalBadgeCountResponse
{
    public int TotalBadgeCount { get; set; }
}
