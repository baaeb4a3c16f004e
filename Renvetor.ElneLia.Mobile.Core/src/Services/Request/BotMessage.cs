/*
 * Defines the JSON envelope for outgoing requests, in which RequestInfo wraps a RequestMessege
 * that pairs a RequestHeader with a typed Body. JsonPropertyName fixes these wire names whatever
 * naming policy the serializer uses.
 */
using System.Text.Json.Serialization;
using Renvetor.ELLETEC.RestClient.Models;

namespace Renvetor.ElneLia.Mobile.Core.Services.Request
{
    /// <summary>
    /// Serializes as {"Message":{"Header":...,"Body":...}}; T must be a reference type.
    /// </summary>
    public class RequestInfo<T> where T : class
    {
        [JsonPropertyName("Message")]
        public RequestMessege<T> Message { get; set; }
    }

    public class RequestMessege<T> where T : class
    {
        [JsonPropertyName("Header")]
        public RequestHeader Header { get; set; }

        [JsonPropertyName("Body")]
        public T Body { get; set; }
    }
}
