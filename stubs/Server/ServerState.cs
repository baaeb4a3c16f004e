// Stand-in server: everything it knows, in memory, seeded from the small files in Data/.
using System.Text.Json.Nodes;

namespace PowerSnap.StandInServer;

public class ServerState
{
    int _nextUser = 1000;

    public ServerState()
    {
        var companies = Seed("companies.json");
        AppInfo = companies["AppInfo"].AsObject();
        Companies = companies["Companies"].AsArray().Select(c => c.AsObject()).ToList();
    }

    /// <summary>
    /// Taken by every handler that reads or changes the state.
    /// </summary>
    public object Lock { get; } = new();

    public OneTimeCodes Codes { get; } = new();

    public JsonObject AppInfo { get; }

    public List<JsonObject> Companies { get; }

    /// <summary>
    /// Users by UserId, as the app saved them (User's JSON names).
    /// </summary>
    public Dictionary<string, JsonObject> Users { get; } = new();

    /// <summary>
    /// The user of each device id.
    /// </summary>
    public Dictionary<string, string> Devices { get; } = new();

    /// <summary>
    /// Uploaded profile pictures and company logos by "{userId}/{kind}".
    /// </summary>
    public Dictionary<string, byte[]> Pictures { get; } = new();

    /// <summary>
    /// Tokens handed out for the address look-up.
    /// </summary>
    public HashSet<string> AddressTokens { get; } = new();

    public List<SavedQuote> Quotes { get; } = new();

    public static JsonNode Seed(string file)
    {
        using var stream = typeof(ServerState).Assembly.GetManifestResourceStream("Data." + file);
        return JsonNode.Parse(stream);
    }

    public string NewUserId() => (++_nextUser).ToString();

    public JsonObject Company(string codeOrGuid) =>
        Companies.FirstOrDefault(c => string.Equals(Req.Str(c, "CompanyCode"), codeOrGuid, StringComparison.OrdinalIgnoreCase)
            || string.Equals(Req.Str(c, "CompanyGUID"), codeOrGuid, StringComparison.OrdinalIgnoreCase));

    public JsonObject User(string userId) => userId != null && Users.TryGetValue(userId, out var user) ? user : null;

    public JsonObject UserByPhone(string phone)
    {
        var key = Req.Key(phone);
        return key.Length == 0 ? null : Users.Values.FirstOrDefault(u => Req.Key(Req.Str(u, "Phone")) == key);
    }
}
