/*
 * Body and Error share the type T, so an error has to deserialize into the same class as the body.
 */
using System.Text.Json.Serialization;

namespace Renvetor.ElneLia.Mobile.Core.Services.Response;

public class ResponseMessage<T> where T : class
{
    [JsonPropertyName("Body")]
    public T Body { get; set; }

    [JsonPropertyName("Error")]
    public T Error { get; set; }
}
