// Stand-in server: everything it knows, in memory, seeded from the small files in Data/.
using System.Globalization;
using System.Text.Json.Nodes;

namespace PowerSnap.StandInServer;

public class ServerState
{
    int _nextUser = 1000;
    int _nextInvite = 500;

    public ServerState()
    {
        var companies = Seed("companies.json");
        AppInfo = companies["AppInfo"].AsObject();
        Companies = companies["Companies"].AsArray().Select(c => c.AsObject()).ToList();
        // The seeded files keep their distance from today: every date moves by the days from the data's reference day to today.
        var files = Seed("files.json");
        var days = (DateTime.Today - DateTime.ParseExact(Req.Str(files, "ReferenceDay"), "MM/dd/yyyy", CultureInfo.InvariantCulture)).Days;
        Files = files["Files"].AsArray().Select(f => Shift(f, days).AsObject()).ToList();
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

    public Dictionary<string, JsonArray> NotificationSettings { get; } = new();

    public List<JsonObject> Feedback { get; } = new();

    /// <summary>
    /// The last app rating of each user ({"Score","CreatedDate"}).
    /// </summary>
    public Dictionary<string, JsonObject> Ratings { get; } = new();

    /// <summary>
    /// Title orders ("files") from Data/files.json, each of the agent with AgentPhone, with its documents, contacts and messages.
    /// </summary>
    public List<JsonObject> Files { get; }

    public List<TeamInvite> Invites { get; } = new();

    /// <summary>
    /// The mails of a file's documents and progress that SendEmail sent, as the app asked for them.
    /// </summary>
    public List<JsonObject> FileMails { get; } = new();

    /// <summary>
    /// Access tokens the sign-in stand-in issued, with the time each runs out.
    /// </summary>
    public Dictionary<string, DateTime> AccessTokens { get; } = new();

    /// <summary>
    /// The subject (sub claim) of each email that signed in, by Req.Key(email).
    /// </summary>
    public Dictionary<string, string> Subjects { get; } = new();

    /// <summary>
    /// When an agent last viewed a tab of a file, by "{phone}|{orderRef}|{tab}".
    /// </summary>
    public Dictionary<string, DateTime> Viewed { get; } = new();

    /// <summary>
    /// Orders sent by SaveBotOrder, by conversation id: the body as the saves left it (the file itself left out, its size
    /// kept).
    /// </summary>
    public Dictionary<string, JsonObject> BotOrders { get; } = new();

    public static JsonNode Seed(string file)
    {
        using var stream = typeof(ServerState).Assembly.GetManifestResourceStream("Data." + file);
        return JsonNode.Parse(stream);
    }

    /// <summary>
    /// Moves every date in the node ("MM/dd/yyyy" or "yyyy-MM-ddTHH:mm:ss") by the days given, in the same form.
    /// </summary>
    static JsonNode Shift(JsonNode node, int days)
    {
        switch (node)
        {
            case JsonArray array:
                foreach (var item in array)
                {
                    Shift(item, days);
                }
                break;
            case JsonObject obj:
                foreach (var key in obj.Select(p => p.Key).ToList())
                {
                    if (obj[key] is not JsonValue value || !value.TryGetValue(out string text))
                    {
                        Shift(obj[key], days);
                        continue;
                    }
                    foreach (var format in new[] { "MM/dd/yyyy", "yyyy-MM-ddTHH:mm:ss" })
                    {
                        if (DateTime.TryParseExact(text, format, CultureInfo.InvariantCulture, DateTimeStyles.None, out var date))
                        {
                            obj[key] = date.AddDays(days).ToString(format, CultureInfo.InvariantCulture);
                        }
                    }
                }
                break;
        }
        return node;
    }

    public string NewUserId() => (++_nextUser).ToString();

    public int NextInviteId() => Interlocked.Increment(ref _nextInvite);

    /// <summary>
    /// True when the request carries an access token the sign-in stand-in issued and that hasn't run out
    /// ("Authorization: {type} {token}").
    /// </summary>
    public bool SignedIn(HttpRequest http)
    {
        var token = http.Headers.Authorization.ToString().Split(' ', StringSplitOptions.RemoveEmptyEntries).LastOrDefault();
        lock (Lock)
        {
            return token != null && AccessTokens.TryGetValue(token, out var expires) && expires > DateTime.UtcNow;
        }
    }

    public JsonObject Company(string codeOrGuid) =>
        Companies.FirstOrDefault(c => string.Equals(Req.Str(c, "CompanyCode"), codeOrGuid, StringComparison.OrdinalIgnoreCase)
            || string.Equals(Req.Str(c, "CompanyGUID"), codeOrGuid, StringComparison.OrdinalIgnoreCase));

    public List<JsonObject> FilesOf(string phone) => Files.Where(f => Req.Key(Req.Str(f, "AgentPhone")) == Req.Key(phone)).ToList();

    public JsonObject File(string orderRefNum) => Files.FirstOrDefault(f => Req.Str(f, "OrderRefNum") == orderRefNum);

    public int FileId(string orderRefNum) => File(orderRefNum)?["FileId"]?.GetValue<int>() ?? 0;

    public JsonObject User(string userId) => userId != null && Users.TryGetValue(userId, out var user) ? user : null;

    public JsonObject UserByPhone(string phone)
    {
        var key = Req.Key(phone);
        return key.Length == 0 ? null : Users.Values.FirstOrDefault(u => Req.Key(Req.Str(u, "Phone")) == key);
    }
}
