/*
 * One chat message with its id, its text, sent and read flags, and its creation time as a
 * DateTime.
 */
namespace Renvetor.ElneLia.Mobile.Core.Services.Response;

public class IndividualMessage
{
    public int MessageDetailId { get; set; }
    public string MessageText { get; set; }
    public bool IsSent { get; set; }
    public bool IsRead { get; set; }
    public DateTime CreatedDateTime { get; set; }
}
