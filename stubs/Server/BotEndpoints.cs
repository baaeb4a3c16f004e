// Stand-in server: the chat bot service the app's BotConnectorService calls (Direct Line paths under /directline, the
// secret from GetChatBotConfig) as a plain bot that asks the start-order questions in turn, and SaveBotOrder, which the
// service posts to the API root, storing the order.
using System.Text.Json;
using System.Text.Json.Nodes;

namespace PowerSnap.StandInServer;

public static class BotEndpoints
{
    static readonly TimeSpan Idle = TimeSpan.FromMinutes(30);
    const string Upload = "Upload a File \n (Max 15 MB)";
    const string ByEmail = "Send via E-mail \n (Max 15 MB)";

    public static void Map(WebApplication app, RouteGroupBuilder api, ServerState state)
    {
        var secret = Guid.NewGuid().ToString("N");
        var conversations = new Dictionary<string, BotConversation>();

        // The service reads this body as plain JSON: the Direct Line secret.
        api.MapGet("/GetChatBotConfig", () => Reply.Plain(new { ChatBotKey = secret }));

        // The service asks for a token first, with the secret, at the host's /api/tokens/ (and under /directline).
        IResult Tokens(HttpRequest http) => Bearer(http) == secret ? Results.Json(Guid.NewGuid().ToString("N")) : Results.Unauthorized();
        api.MapGet("/tokens", Tokens);
        app.MapGet("/directline/api/tokens", Tokens);

        app.MapPost("/directline/api/conversations", (HttpRequest http) =>
        {
            if (Bearer(http) != secret)
            {
                return Results.Unauthorized();
            }
            var conversation = new BotConversation { Id = Guid.NewGuid().ToString("N"), Token = Guid.NewGuid().ToString("N"), Step = "Start" };
            lock (state.Lock)
            {
                conversations[conversation.Id] = conversation;
            }
            return Results.Json(new { conversationId = conversation.Id, token = conversation.Token, eTag = "*" });
        });

        // The user's activity is kept, and the bot's answers are added at once.
        app.MapPost("/directline/v3/directline/conversations/{id}/activities", (string id, JsonObject activity, HttpRequest http) =>
        {
            lock (state.Lock)
            {
                if (!conversations.TryGetValue(id, out var conversation) || Bearer(http) != conversation.Token)
                {
                    return Results.Unauthorized();
                }
                var text = Req.Str(activity, "text")?.Trim();
                Add(conversation, new JsonObject { ["type"] = "message", ["from"] = activity["from"]?.DeepClone(), ["text"] = text });
                if (DateTime.UtcNow - conversation.LastActive > Idle)
                {
                    conversation.Step = "Start";
                    conversation.Answers.Clear();
                    Say(conversation, "EXPIRED");
                }
                else
                {
                    Answer(conversation, text);
                }
                conversation.LastActive = DateTime.UtcNow;
                return Results.Json(new { id = Req.Str(conversation.Activities[^1], "id") });
            }
        });

        app.MapGet("/directline/v3/directline/conversations/{id}/activities", (string id, string watermark, HttpRequest http) =>
        {
            lock (state.Lock)
            {
                if (!conversations.TryGetValue(id, out var conversation) || (Bearer(http) != conversation.Token && Bearer(http) != secret))
                {
                    return Results.Unauthorized();
                }
                var from = int.TryParse(watermark, out var seen) ? seen : 0;
                return Results.Json(new
                {
                    activities = conversation.Activities.Skip(from).ToList(),
                    watermark = conversation.Activities.Count.ToString()
                }, Reply.Options);
            }
        });

        // SaveBotOrder posts to the API root with no operation name. The chat saves at its milestones, on minimize and on
        // close: one order per conversation, which each later save updates.
        IResult SaveBotOrder(JsonObject request)
        {
            var body = Req.Body(request);
            var chat = body["ChatBotData"] as JsonObject;
            if (chat == null || string.IsNullOrEmpty(Req.Str(chat, "ConversationId")))
            {
                return Reply.PlainError("ERR_040", "The order could not be saved.");
            }
            var save = body.DeepClone().AsObject();
            var file = Req.Str(chat, "FileStream");
            save["ChatBotData"]["FileStream"] = null;
            if (!string.IsNullOrEmpty(file))
            {
                save["ChatBotData"]["FileSize"] = file.Length * 3 / 4;
            }
            JsonObject order;
            bool submitted;
            lock (state.Lock)
            {
                var id = Req.Str(chat, "ConversationId");
                if (!state.BotOrders.TryGetValue(id, out order))
                {
                    state.BotOrders[id] = order = new JsonObject { ["ChatBotData"] = new JsonObject { ["FileSize"] = 0 } };
                }
                var wasSubmitted = order["ChatBotData"]["IsChatCompleted"]?.GetValue<bool>() == true;
                Update(order, save);
                // A submitted order stays submitted, and is printed once.
                var completed = chat["IsChatCompleted"]?.GetValue<bool>() == true;
                order["ChatBotData"]["IsChatCompleted"] = wasSubmitted || completed;
                submitted = completed && !wasSubmitted;
                order = order.DeepClone().AsObject();
            }
            if (submitted)
            {
                var stored = order["ChatBotData"];
                var details = stored["OrderDetails"];
                Console.WriteLine($"Order Orders_{Req.Str(stored, "OrderUniqueNumber")} submitted by {Req.Str(order["UserData"], "Email")}: "
                    + $"{Req.Str(details, "AgentType")} agent, client {Req.Str(details, "ClientDetails")}, property {Req.Str(details, "PropertyAddress")}, "
                    + $"sales representative {Req.Str(details, "SalesRepresentative")}, contract {Req.Str(stored, "FileName") ?? "by email"}");
            }
            return Reply.Plain(new[] { order });
        }
        api.MapPost("/", SaveBotOrder);
    }

    /// <summary>
    /// Takes a save's values into the stored order; what the save leaves out (null) keeps its stored value.
    /// </summary>
    static void Update(JsonObject order, JsonObject save)
    {
        foreach (var (name, value) in save.ToList())
        {
            if (value is JsonObject part && order[name] is JsonObject stored)
            {
                Update(stored, part);
            }
            else if (value != null)
            {
                order[name] = value.DeepClone();
            }
        }
    }

    static string Bearer(HttpRequest http) => http.Headers.Authorization.ToString().Split(' ').LastOrDefault();

    /// <summary>
    /// The bot: takes the answer to the step it asked, then asks the next question.
    /// </summary>
    static void Answer(BotConversation conversation, string text)
    {
        var answers = conversation.Answers;
        switch (conversation.Step)
        {
            case "Start":
                // The app fills in one of its placeholders a message, so the name and the company come in two.
                Say(conversation, "Hi $Default_User_First_Name!");
                Say(conversation, "I can help you open a title order with $Default_Company_Name.");
                Ask(conversation, "AgentType", "Are you the listing agent, the selling agent, or both?", "Listing", "Selling", "Both");
                break;
            case "AgentType" when text is "Listing" or "Selling" or "Both":
                answers["AgentType"] = text;
                Say(conversation, "Got it!");
                Ask(conversation, "PropertyAddress", "What is the subject property address?");
                break;
            case "AgentType":
                Ask(conversation, "AgentType", "Please choose one: are you the listing agent, the selling agent, or both?", "Listing", "Selling", "Both");
                break;
            case "PropertyAddress" when !string.IsNullOrEmpty(text):
                answers["PropertyAddress"] = text;
                Ask(conversation, "ClientName", "What is your client's name?");
                break;
            case "ClientName" when !string.IsNullOrEmpty(text):
                answers["ClientName"] = text;
                Ask(conversation, "SalesRepresentativeName", "Who is your sales representative at $Default_Company_Name?", "Not sure");
                break;
            case "SalesRepresentativeName" when !string.IsNullOrEmpty(text):
                answers["SalesRepresentativeName"] = text == "Not sure" ? "" : text;
                Ask(conversation, "AddtionalInstructions", "Any additional instructions for this order?", "None");
                break;
            case "AddtionalInstructions" when !string.IsNullOrEmpty(text):
                answers["AddtionalInstructions"] = text == "None" ? "" : text;
                Ask(conversation, "Contract", "How would you like to share the purchase contract?", Upload, ByEmail);
                break;
            case "Contract" when text == "Send via E-mail":
                conversation.InboxShown = true;
                Ask(conversation, "Emailed", "Please email the contract to $Default_EmailId", "Copy email address", "I've sent the email");
                break;
            case "Contract" when text is "Continue" or "Upload Contract" or "Add More":
            case "Emailed" when text == "I've sent the email":
                Summary(conversation);
                break;
            case "Emailed":
                Ask(conversation, "Emailed", "Let me know once the email is on its way.", "I've sent the email");
                break;
            case "Submit" when text == "Submit":
                Say(conversation, "Thank you! Your order has been submitted.");
                Ask(conversation, "Done", "Is there anything else?", "All Done");
                break;
            default:
                Say(conversation, "Sorry, I didn't get that.");
                Ask(conversation, conversation.Step, conversation.Question, conversation.Buttons);
                break;
        }
    }

    /// <summary>
    /// Shows the order's inbox address, if the contract step has not, for the app numbers the order by it; then repeats the
    /// answers (with the order details as an entity, which the app reads) and offers to submit.
    /// </summary>
    static void Summary(BotConversation conversation)
    {
        if (!conversation.InboxShown)
        {
            conversation.InboxShown = true;
            Say(conversation, "Thanks! Send any further documents for this order to $Default_EmailId");
        }
        var answers = conversation.Answers;
        var details = new JsonObject { ["type"] = "OrderDetails" };
        foreach (var name in new[] { "AgentType", "ClientName", "PropertyAddress", "SalesRepresentativeName", "AddtionalInstructions" })
        {
            details[name] = answers.GetValueOrDefault(name, "");
        }
        Ask(conversation, "Submit",
            $"Here is your order: {answers["AgentType"]} agent for {answers["ClientName"]}, property {answers["PropertyAddress"]}. Shall I submit it?",
            "Submit");
        conversation.Activities[^1]["entities"] = new JsonArray(details);
    }

    static void Ask(BotConversation conversation, string step, string text, params string[] buttons)
    {
        conversation.Step = step;
        conversation.Question = text;
        conversation.Buttons = buttons;
        Say(conversation, text);
        if (buttons.Length > 0)
        {
            conversation.Activities[^1]["suggestedActions"] = new JsonObject
            {
                ["actions"] = new JsonArray(buttons.Select(b => (JsonNode)new JsonObject { ["type"] = "imBack", ["title"] = b, ["value"] = b }).ToArray())
            };
        }
    }

    static void Say(BotConversation conversation, string text) =>
        Add(conversation, new JsonObject { ["type"] = "message", ["from"] = new JsonObject { ["id"] = "powersnap-bot", ["name"] = "PowerSnap" }, ["text"] = text });

    static void Add(BotConversation conversation, JsonObject activity)
    {
        activity["id"] = $"{conversation.Id}|{conversation.Activities.Count:D7}";
        activity["timestamp"] = DateTime.UtcNow;
        activity["conversation"] = new JsonObject { ["id"] = conversation.Id };
        conversation.Activities.Add(activity);
    }
}
