// Stand-in server: the answer shapes the app's services parse.
using System.Text.Encodings.Web;
using System.Text.Json;
using System.Text.Json.Nodes;
using System.Text.Json.Serialization;

namespace PowerSnap.StandInServer;

public static class Reply
{
    public static readonly JsonSerializerOptions Options = new()
    {
        Encoder = JavaScriptEncoder.UnsafeRelaxedJsonEscaping,
        DefaultIgnoreCondition = JsonIgnoreCondition.WhenWritingNull
    };

    /// <summary>
    /// {"Message":{"Body":body}} as plain JSON, for services that deserialize the body as it comes.
    /// </summary>
    public static IResult Plain(object body) => Json(Envelope("Body", body));

    /// <summary>
    /// The same as a JSON string literal, for services that strip the outer quotes and the backslashes.
    /// </summary>
    public static IResult Wrapped(object body) => Json(JsonSerializer.Serialize(Envelope("Body", body), Options));

    public static IResult PlainError(string code, string description) => Json(Envelope("Error", Error(code, description)));

    public static IResult WrappedError(string code, string description) =>
        Json(JsonSerializer.Serialize(Envelope("Error", Error(code, description)), Options));

    /// <summary>
    /// The value as JSON; a string becomes a JSON string literal (quotes escaped as \").
    /// </summary>
    public static IResult Json(object value) => Results.Content(JsonSerializer.Serialize(value, Options), "application/json");

    static JsonObject Envelope(string name, object content) =>
        new() { ["Message"] = new JsonObject { [name] = JsonSerializer.SerializeToNode(content, Options) } };

    static object Error(string code, string description) => new { ErrorCode = code, ErrorDescription = description };
}
