/*
 * The outer layer of the read-status reply; the statuses sit at Message.Body.Response.
 */
namespace Renvetor.ElneLia.Mobile.Core.Services.Response;

public class UpdateMsgReadStatusResponse
{
    public UpdateStatusMessage Message { get; set; }
}
