/*
 * The outer wrapper; the messages themselves sit at Message.Body.
 */
namespace Renvetor.ElneLia.Mobile.Core.Services.Response;

public class IndividualMessageResponse
{
    public Message Message { get; set; }
}
