// Stand-in server: reads the app's RequestInfo<T> bodies ({"Message":{"Header":{...},"Body":{...}}}).
using System.Text.Json.Nodes;

namespace PowerSnap.StandInServer;

public static class Req
{
    public static JsonObject Header(JsonObject request) => request?["Message"]?["Header"] as JsonObject ?? new JsonObject();

    public static JsonObject Body(JsonObject request) => request?["Message"]?["Body"] as JsonObject ?? new JsonObject();

    public static string Str(JsonNode node, string name) =>
        node is JsonObject o && o.TryGetPropertyValue(name, out var v) && v is JsonValue value
            ? value.ToString()
            : null;

    /// <summary>
    /// The key a phone number or email address is stored under: digits of a phone (last ten), an email in lower case.
    /// </summary>
    public static string Key(string phoneOrEmail)
    {
        if (string.IsNullOrWhiteSpace(phoneOrEmail))
        {
            return string.Empty;
        }
        if (phoneOrEmail.Contains('@'))
        {
            return phoneOrEmail.Trim().ToLowerInvariant();
        }
        var digits = new string(phoneOrEmail.Where(char.IsDigit).ToArray());
        return digits.Length > 10 ? digits[^10..] : digits;
    }

    public static string Origin(HttpRequest request) => $"{request.Scheme}://{request.Host}";
}
