// Stand-in server: one conversation with the stand-in order bot, its activities and the answers gathered so far.
using System.Text.Json.Nodes;

namespace PowerSnap.StandInServer;

public class BotConversation
{
    public string Id { get; set; }

    public string Token { get; set; }

    /// <summary>
    /// The step the bot waits on: the name of the answer it asked for last.
    /// </summary>
    public string Step { get; set; }

    /// <summary>
    /// The last question and its buttons, asked again when an answer doesn't fit.
    /// </summary>
    public string Question { get; set; }

    public string[] Buttons { get; set; } = Array.Empty<string>();

    public Dictionary<string, string> Answers { get; } = new();

    /// <summary>
    /// True once the order's inbox address ($Default_EmailId, filled in by the app) has been shown.
    /// </summary>
    public bool InboxShown { get; set; }

    public List<JsonObject> Activities { get; } = new();

    public DateTime LastActive { get; set; } = DateTime.UtcNow;
}
