using System.Reflection;
using System.Text.Json;
using PowerSnap.ViewModels.ChatBot;
using Renvetor.ElneLia.Mobile.Core.Services.Response;
using Renvetor.ElneLia.Mobile.Models.Models;

namespace PowerSnap.Tests.Jobs.StartOrder;

/// <summary>
/// How the bot's activities, as the Direct Line service sends them, become the chat's messages. In the app's collection,
/// because the rules read the app's static chat flags.
/// </summary>
[Collection("POWERSNAP_SERVER")]
public class BotActivityRulesTests
{
    private const string Address = "What is the subject property address?";

    private static List<BotMessageModel> Messages(string activities)
    {
        var set = JsonSerializer.Deserialize<ActivitySet>("{\"activities\":" + activities + ",\"watermark\":\"9\"}", new JsonSerializerOptions { IncludeFields = true });
        var create = typeof(BotConnectorService).GetMethod("CreateBotMessages", BindingFlags.NonPublic | BindingFlags.Static);
        return (List<BotMessageModel>)create.Invoke(null, new object[] { set.Activities });
    }

    private static string Bot(string text, string extra = "") =>
        "{\"type\":\"message\",\"id\":\"c|1\",\"from\":{\"id\":\"bot\",\"name\":\"PowerSnap\"},\"text\":" + JsonSerializer.Serialize(text) + extra + "}";

    private static string Buttons(params string[] titles) =>
        ",\"suggestedActions\":{\"actions\":[" + string.Join(",", titles.Select(t => "{\"type\":\"imBack\",\"title\":\"" + t + "\",\"value\":\"" + t + "\"}")) + "]}";

    public static IEnumerable<object[]> Flows()
    {
        var chat = "[" + string.Join(",",
            "{\"type\":\"message\",\"id\":\"c|0\",\"from\":{\"name\":\"Pat\"}}",
            Bot("Hi!"),
            Bot("Are you the listing agent?", Buttons("Listing", "Both")),
            Bot("Hi!"),
            Bot("Which state?", ",\"value\":\"Picker\""),
            Bot("Closing date?", ",\"value\":\"Datepicker\""),
            Bot("Nothing to choose", ",\"suggestedActions\":{\"actions\":[]}"),
            Bot(Address)) + "]";
        var kept = new[] { "Label:Hi!", "Button:Are you the listing agent?[Listing|Both]", "Picker:Which state?", "DatePicker:Closing date?" };
        var asked = kept.Append("Label:" + Address).ToArray();
        // Dashboard, one state: every kind of question is shown once, and the bot asks for the address.
        yield return new object[] { chat, false, "", false, asked };
        // Dashboard, several states: the app asks for the state first and then for the address itself.
        yield return new object[] { chat, false, "", true, kept };
        // Quote with the property's address: the app answers the address question itself.
        yield return new object[] { chat, true, "1 Main St, Springfield", false, kept };
        // Quote without an address: the bot's question is shown, whatever the states.
        yield return new object[] { chat, true, "", true, asked };
    }

    [Theory]
    [MemberData(nameof(Flows))]
    public void Activities_become_labels_buttons_and_pickers_once_each(string activities, bool quote, string address, bool severalStates, string[] expected)
    {
        App.IsQuoteChatFlow = quote;
        App.PropertyAddress = address;
        App.IsMutipleState = severalStates;
        try
        {
            var shown = Messages(activities).Select(m =>
                $"{m.ContentType}:{m.Content}" + (m.ButtonCollection == null ? "" : $"[{string.Join("|", m.ButtonCollection.Select(b => b.ButtonText))}]"));

            Assert.Equal(expected, shown);
        }
        finally
        {
            App.IsQuoteChatFlow = false;
            App.PropertyAddress = string.Empty;
            App.IsMutipleState = false;
        }
    }

    [Fact]
    public void The_order_details_come_from_the_summary_entity_with_empty_answers_as_none()
    {
        var entity = ",\"entities\":[{\"type\":\"OrderDetails\",\"AgentType\":\"Listing\",\"ClientName\":\"Jane Doe\","
            + "\"PropertyAddress\":\"1 Main St\",\"SalesRepresentativeName\":\"\",\"AddtionalInstructions\":\"Call first\"}]";

        Messages("[" + Bot("Shall I submit it?", Buttons("Submit") + entity) + "]");

        var order = BotConnectorService.OrderDetail;
        BotConnectorService.OrderDetail = new OrderDetails();
        Assert.Equal(("Listing", "Jane Doe", "1 Main St", null, "Call first"),
            (order.AgentType, order.ClientDetails, order.PropertyAddress, order.SalesRepresentative, order.AdditionalDetails));

        // An entity without one of the answers: that answer is none, and the message and the next one are still shown.
        var shown = Messages("[" + Bot("Shall I submit it?", Buttons("Submit") + entity.Replace("\"SalesRepresentativeName\":\"\",", "")) + "," + Bot("Anything else?") + "]");
        order = BotConnectorService.OrderDetail;
        BotConnectorService.OrderDetail = new OrderDetails();
        Assert.Equal(new[] { "Shall I submit it?", "Anything else?" }, shown.Select(m => m.Content));
        Assert.Equal(("Listing", null), (order.AgentType, order.SalesRepresentative));
    }
}
