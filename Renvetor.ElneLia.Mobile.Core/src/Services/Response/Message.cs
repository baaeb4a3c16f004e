/*
 * Holds the list of individual messages under Body.
 */
namespace Renvetor.ElneLia.Mobile.Core.Services.Response;

public class Message
{
    public List<IndividualMessage> Body { get; set; }
}
