/*
 * Generic envelope that places the payload under the JSON key Message.
 */
using System.Text.Json.Serialization;

namespace Renvetor.ElneLia.Mobile.Core.Services.Response;

public class ResponseInfo<T> where T : class
{
    [JsonPropertyName("Message")]
    public ResponseMessage<T> Message { get; set; }
}
