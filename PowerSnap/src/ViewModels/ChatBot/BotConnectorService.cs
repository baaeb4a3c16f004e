/*
 * Connects to a bot's Direct Line service over one shared HttpClient and turns the bot's replies
 * into chat message models for the UI. The constructor creates that client only if a secret is
 * already set. SetUpAsync checks the secret against the tokens endpoint, starts a conversation and
 * keeps its id and token in static state. SendMessageAsync posts the user's text with that token
 * and then reads new activities once. Those activities become models through CreateBotMessages,
 * which may also replace the static OrderDetail, and reach subscribers through BotMessageReceived.
 */
using Renvetor.ElneLia.Mobile.Core.Services.Response;
using Renvetor.ElneLia.Mobile.Models.Models;
using System.Net.Http.Headers;
using System.Net.Http.Json;
using System.Text;
using System.Text.Json;
using System.Text.Json.Serialization;

namespace PowerSnap.ViewModels.ChatBot;

public class BotConnectorService
{
    /// <summary>
    /// Set by SetUpAsync; ReceiveMessageAsync and SendMessageAsync read its ConversationId, so they
    /// need a successful SetUpAsync first.
    /// </summary>
    public static Conversation BotConversation { get; set; }

    public static string Token { get; set; }
    /// <summary>
    /// Shared counters that give buttons and messages increasing AutomationIds across all
    /// instances; SetUpAsync resets both to 0 when a conversation starts.
    /// </summary>
    public static int ButtonAutomationId { get; set; } = 0;
    public static int MessageAutomationId { get; set; } = 0;
    /// <summary>
    /// Shared by every instance and created by the first constructor that runs with a non-empty
    /// secret; it stays null if no secret was set by then.
    /// </summary>
    public static HttpClient Client { get; set; }
    /// <summary>
    /// Raised once per parsed poll with the built models and the raw activities, even when the
    /// model list is empty.
    /// </summary>
    public event Action<List<BotMessageModel>, IEnumerable<Activity>> BotMessageReceived;

    public static string ChatBotDirectlineSecret { get; set; }

    /// <summary>The Direct Line service, from the settings ("bot.directline").</summary>
    private static string DirectLineUrl => App.Services.AppSettings.BotDirectLineUrl;
    public static bool IsFileUpload { get; set; } = false; 
    public static string ConversationId { get; set; }
    /// <summary>
    /// Read position in the activity stream: empty asks for every activity, and each poll stores
    /// the returned value so the next one gets only newer activities.
    /// </summary>
    public static string WaterMark { get; set; }
    /// <summary>
    /// Once true, SetUpAsync no longer starts a new conversation.
    /// </summary>
    public static bool Started { get; set; }

    public BotConnectorService()
    {
        if (string.IsNullOrEmpty(ChatBotDirectlineSecret) == false && Client == null)
        {
            Client = new HttpClient();
            // The leading slash in "/api/tokens/" makes that request root-relative, so it replaces
            // the "/api/conversations/" path of this base.
            Client.BaseAddress = new Uri(DirectLineUrl + "/api/conversations/");
            Client.DefaultRequestHeaders.Accept.Clear();
            Client.DefaultRequestHeaders.Accept.Add(new MediaTypeWithQualityHeaderValue("application/json"));
        }
    }

    public static async Task SetUpAsync()
    {
        try
        {
            // Setup calls send the secret with the BotConnector scheme; SendMessageAsync later
            // replaces this header with the conversation token.
            Client.DefaultRequestHeaders.Authorization = new AuthenticationHeaderValue("BotConnector", ChatBotDirectlineSecret);
            // The body is not used; a success status only gates the conversation start below.
            var response = await Client.GetAsync("/api/tokens/");

            if (response.IsSuccessStatusCode && Started == false)
            {
                var content = new Conversation();
                // An empty Conversation is posted to open one; the reply carries the new id and
                // token.
                response = await Client.PostAsJsonAsync(DirectLineUrl + "/api/conversations/", content);
                if (response.IsSuccessStatusCode)
                {
                    BotConversation = await response.Content.ReadFromJsonAsync(typeof(Conversation)) as Conversation;
                    ConversationId = BotConversation.ConversationId;
                    Token = BotConversation.Token;
                    Started = true;
                    // The counters and watermark restart so the new conversation's first poll
                    // fetches from its beginning.
                    ButtonAutomationId = 0;
                    MessageAutomationId = 0;
                    WaterMark = string.Empty;
                }
            }
        }
        catch
        {
        }
    }

    public static OrderDetails OrderDetail { get; set; } = new OrderDetails();

    private async Task ReceiveMessageAsync()
    {
        // A watermark of "3", for example, gives ".../activities?watermark=3"; an empty one ends
        // the URL with "watermark=".
        string requestUrl = DirectLineUrl + "/v3/directline/conversations/" + BotConversation.ConversationId + "/activities?watermark=" + WaterMark;
        var httpResult = new HttpResponseMessage();
        // If the URL is not absolute http or https, no request is sent and the default response
        // built above is read instead.
        if (Uri.TryCreate(requestUrl, UriKind.Absolute, out Uri uri) &&
      (uri.Scheme == Uri.UriSchemeHttp || uri.Scheme == Uri.UriSchemeHttps))
        {
            httpResult = await Client.GetAsync(uri);
        }

        var activites = new List<Activity>();

        var messages = httpResult.Content.ReadAsStringAsync().Result;

        try //watermarking or bad responses, seen as multiple responses or just errors - catch and ignore, get the next
        {

            // IncludeFields lets the deserializer also fill public fields, not just properties.
            var options = new JsonSerializerOptions
            {
                IncludeFields = true
            };
            var botSet = JsonSerializer.Deserialize<ActivitySet>(messages, options);
            // A missing watermark becomes empty so the next request URL keeps the same form.
            WaterMark = botSet.Watermark ?? string.Empty;

            foreach (var activity in botSet.Activities)
            {
                activites.Add(activity);
            }

            BotMessageReceived?.Invoke(CreateBotMessages(activites), activites);
        }
        catch{ }
    }

    /// <summary>
    /// Only activities with non-empty text are used; an exception ends the loop and the models
    /// gathered so far are returned.
    /// </summary>
    private static List<BotMessageModel> CreateBotMessages(IEnumerable<Activity> activities)
    {
        List<BotMessageModel> botMsgs = new List<BotMessageModel>();
        try
        {
            foreach (var activity in activities)
            {
                if (string.IsNullOrEmpty(activity.Text) == false)
                {
                    if (activity.Entities?.Count > 0)
                    {
                        // Only the first entity is read: its Properties text is parsed as a JSON
                        // object and each top-level member is mapped by name to its value's string
                        // form.
                        string newtest = activity.Entities[0].Properties.ToString();
                        MemoryStream stream = new MemoryStream(Encoding.UTF8.GetBytes(newtest));
                        using var document = JsonDocument.Parse(stream);
                        var dataObject = document.RootElement
                                                     .EnumerateObject()
                                                     .ToDictionary(property => property.Name,
                                                                    property => property.Value.ToString());

                        // Each such activity replaces OrderDetail as a whole; an empty string or a
                        // missing key gives null, so {"ClientName":""} leaves ClientDetails null.
                        // Keys and targets differ in name, for example SalesRepresentativeName
                        // fills SalesRepresentative.
                        OrderDetail = new OrderDetails
                        {
                            AgentType = CustomTernaryOperator(dataObject.GetValueOrDefault("AgentType") == string.Empty, null, dataObject.GetValueOrDefault("AgentType")),
                            ClientDetails = CustomTernaryOperator(dataObject.GetValueOrDefault("ClientName") == string.Empty, null, dataObject.GetValueOrDefault("ClientName")),
                            PropertyAddress = CustomTernaryOperator(dataObject.GetValueOrDefault("PropertyAddress") == string.Empty, null, dataObject.GetValueOrDefault("PropertyAddress")),
                            SalesRepresentative = CustomTernaryOperator(dataObject.GetValueOrDefault("SalesRepresentativeName") == string.Empty, null, dataObject.GetValueOrDefault("SalesRepresentativeName")),
                            AdditionalDetails = CustomTernaryOperator(dataObject.GetValueOrDefault("AddtionalInstructions") == string.Empty, null, dataObject.GetValueOrDefault("AddtionalInstructions"))
                        };
                    }

                    botMsgs = AddBotMessages(activity, botMsgs);
                }
            }
        }
        catch
        {
        }

        return botMsgs;
    }

    /// <summary>
    /// Returns trueValue when condition holds and falseValue otherwise.
    /// </summary>
    private static string CustomTernaryOperator(bool condition, string trueValue, string falseValue)
    {
        if (condition == false)
        {
            return falseValue;
        }

        return trueValue;
    }

    /// <summary>
    /// Adds at most one model per activity, tried in order: buttons, picker, date picker, plain
    /// label. Button and label messages are skipped when a model with the same text is already in
    /// the list.
    /// </summary>
    private static List<BotMessageModel> AddBotMessages(Activity activity, List<BotMessageModel> botMsgs)
    {
        // When suggested actions exist but the text is a duplicate, control falls to the picker,
        // date picker and label checks; the label check then skips it too.
        if (activity.SuggestedActions != null && botMsgs.Exists(p => p.Content == activity.Text) == false)
        {
            var buttons = new List<ButtonClass>();

            foreach (var button in activity.SuggestedActions.Actions)
            {
                // Buttons get ids such as "Button0" and "Button1" from the shared counter, in the
                // order of the actions.
                buttons.Add(new ButtonClass()
                {
                    ButtonText = button.Title,
                    IsEnable = true,
                    AutomationId = "Button" + ButtonAutomationId++
                });
            }
            
            // An empty action list adds no message.
            if (activity.SuggestedActions.Actions.Count > 0)
            {
                botMsgs.Add(new BotMessageModel()
                {
                    ActivityId = activity.Id,
                    Content = activity.Text,
                    Time = DateTime.Now,
                    ISent = false,
                    ContentType = "Button",
                    ButtonCollection = buttons,
                    AutomationId = MessageAutomationId++.ToString()
                });
            }
        }
        else if (activity.Value?.ToString() == "Picker")
        {
            botMsgs.Add(new BotMessageModel()
            {
                ActivityId = activity.Id,
                Content = activity.Text,
                Time = DateTime.Now,
                ISent = false,
                ContentType = "Picker",
                AutomationId = MessageAutomationId++.ToString()
            });
        }
        else if (activity.Value?.ToString() == "Datepicker")
        {
            botMsgs.Add(new BotMessageModel()
            {
                ActivityId = activity.Id,
                Content = activity.Text,
                Time = DateTime.Now,
                ISent = false,
                ContentType = "DatePicker",
                AutomationId = MessageAutomationId++.ToString()
            });
        }
        else if (botMsgs.Exists(p => p.Content == activity.Text) == false)
        {
            // Any text other than the address question is shown. The address question is hidden
            // when App.PropertyAddress is already set, and outside the quote flow also when
            // IsMutipleState is true; for example, quote flow with no address shows it.
            if ((App.IsQuoteChatFlow && string.IsNullOrWhiteSpace(App.PropertyAddress) && activity.Text == "What is the subject property address?") || !((!string.IsNullOrWhiteSpace(App.PropertyAddress) && activity.Text == "What is the subject property address?") ||
                (!App.IsQuoteChatFlow && activity.Text == "What is the subject property address?" && App.IsMutipleState == true)))
            {
                botMsgs.Add(new BotMessageModel()
                {
                    ActivityId = activity.Id,
                    Content = activity.Text,
                    Time = DateTime.Now,
                    ISent = false,
                    ContentType = "Label",
                    AutomationId = MessageAutomationId++.ToString()
                });
            }
        }
        return botMsgs;
    }

    /// <summary>
    /// Posts the user's message and then polls once; a failed post is ignored and the poll still
    /// runs.
    /// </summary>
    public async Task SendMessageAsync(string messge, string userName)
    {
        var msg = new Activity()
        {
            From = new ChannelAccount(userName, null),
            Text = messge,
            Type = "message"
        };

        var requestUrl = DirectLineUrl + "/v3/directline/conversations/" + BotConversation.ConversationId + "/activities";

        try
        {
            var json = System.Text.Json.JsonSerializer.Serialize(msg);
            var content = new StringContent(json, Encoding.UTF8, "application/json");

            // Replaces the BotConnector header set by SetUpAsync on the shared client, so later
            // requests from any instance send this token.
            Client.DefaultRequestHeaders.Authorization = new AuthenticationHeaderValue("Bearer", Token);
            Client.DefaultRequestHeaders.TransferEncodingChunked = false;
            await Client.PostAsync(requestUrl, content);
        }
        catch{ }

        await ReceiveMessageAsync();
    }
}

/// <summary>
/// JSON shape of a Direct Line conversation, with properties mapped to its camelCase keys;
/// SetUpAsync posts an empty one and reads the service's reply back into it.
/// </summary>
public class Conversation
{
    [JsonPropertyName("conversationId")]
    public string ConversationId { get; set; }
    [JsonPropertyName("token")]
    public string Token { get; set; }
    [JsonPropertyName("eTag")]
    public string ETag { get; set; }
}
