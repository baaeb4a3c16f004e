/*
 * Request body that names the conversation whose read status is being updated.
 */
namespace Renvetor.ElneLia.Mobile.Core.Services.Response;

public class UpdateMessageReadStatusReqBody
{
    public string ConversationId { get; set; }
}
