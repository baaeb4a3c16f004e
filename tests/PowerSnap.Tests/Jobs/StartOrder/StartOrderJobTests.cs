using System.Reflection;
using System.Text.Json.Nodes;
using System.Text.RegularExpressions;
using PowerSnap.Helpers;
using PowerSnap.Host;
using PowerSnap.ViewModels;
using PowerSnap.ViewModels.ChatBot;
using Renvetor.ElneLia.Mobile.Core.Interfaces;
using Renvetor.ElneLia.Mobile.Shared.ChatBotTemplate;

namespace PowerSnap.Tests.Jobs.StartOrder;

/// <summary>
/// J11: a signed-up user starts a title order from the dashboard and answers the chat bot, with a break in between.
/// </summary>
[Collection("POWERSNAP_SERVER")]
public class StartOrderJobTests
{
    private static Page Popup() => Renvetor.ELLETEC.Mobile.Core.Services.MopupService.Instance.PopupStack.LastOrDefault();

    private static ChatBotPageViewModel Chat() => Popup()?.BindingContext as ChatBotPageViewModel;

    /// <summary>The chat as the user reads it: each bubble's text with its buttons (a used one marked "-").</summary>
    private static string Shown() => Phone.Run(() => Chat() == null ? "" : string.Join("\n", Chat().BotMessages.Select(m =>
        (m.ISent ? "> " : "") + (m.FileVisibility ? "[" + m.FileName + "]" : m.Content)
        + (m.ButtonCollection == null ? "" : " [" + string.Join("|", m.ButtonCollection.Select(b => b.ButtonText + (b.IsEnable ? "" : "-"))) + "]"))));

    /// <summary>Waits (the bot answers over the network, the app pauses before some questions) until it holds.</summary>
    private static void Until(Func<bool> condition, Func<string> shown)
    {
        for (var i = 0; i < 100 && !Phone.Run(condition); i++)
        {
            Thread.Sleep(100);
        }
        Assert.True(Phone.Run(condition), "not shown:\n" + shown());
    }

    private static void Asks(string text) => Until(() => Chat()?.BotMessages.LastOrDefault(m => !m.ISent)?.Content?.Contains(text) == true, Shown);

    /// <summary>Taps one of the buttons the bot offers under its last question.</summary>
    private static void Answer(JobSession s, string button)
    {
        Phone.Run(() => Chat().ButtonCommand.Execute(Chat().BotMessages.Last(m => m.ButtonCollection != null).ButtonCollection.Single(b => b.ButtonText == button)));
        s.Do("");
    }

    /// <summary>Types into the chat's message entry, a letter at a time.</summary>
    private static void Type(JobSession s, string text)
    {
        for (var i = 1; i <= text.Length; i++)
        {
            Phone.Run(() => Popup().GetVisualTreeDescendants().OfType<Entry>().Single().Text = text.Substring(0, i));
        }
        s.Do("");
    }

    [Fact]
    public async Task An_order_started_on_the_dashboard_is_answered_paused_resumed_and_submitted_with_its_contract()
    {
        await using var s = await JobSession.StartAsync();
        s.SignUp();
        var dashboard = ServiceHelper.GetService<DashBoardPageViewModel>();

        s.Do("tap StartOrder");
        Assert.Equal("ChatBotView", s.PageName());
        Asks("Are you the listing agent");
        Assert.StartsWith("Hi Ada!\nI can help you open a title order with Lakeshore Title.\n", Shown());
        Answer(s, "Listing");
        // The company works in two states: the app asks which one, then looks addresses up in it.
        Asks("What state is the subject property address in?");
        Answer(s, "IL");
        Asks("What is the subject property address?");
        Type(s, "Lake Shore");
        Until(() => Chat().PropertyAddressList.Count == 1, () => s.Do("page"));
        Phone.Run(() => typeof(ChatBotAutoPopulateTemplate).GetMethod("DropdownListView_ItemSelected", BindingFlags.Instance | BindingFlags.NonPublic)
            .Invoke(Popup().GetVisualTreeDescendants().OfType<ChatBotAutoPopulateTemplate>().Single(), new object[] { null, new TappedEventArgs(Chat().PropertyAddressList[0]) }));
        s.Do("tap SendButton");
        Asks("What is your client's name?");
        Type(s, "Jane Doe");
        s.Do("tap SendButton");
        Asks("Who is your sales representative at Lakeshore Title?");
        Answer(s, "Not sure");
        Asks("Any additional instructions");
        Answer(s, "None");
        Asks("How would you like to share the purchase contract?");

        s.Do("tap MinimizeButton");
        Assert.Equal("DashBoardPage", s.PageName());
        Assert.True(dashboard.BotIconVisible);
        s.Do("tap StartOrder");
        Asks("How would you like to share the purchase contract?");
        Assert.Contains("> 1200 N Lake Shore Dr, Chicago, IL -60610\nWhat is your client's name?\n> Jane Doe\n", Shown());

        Answer(s, "Upload a File \n (Max 15 MB)");
        Assert.Equal("ChatBotPDFViewer", s.PageName());
        s.Do("tap \uf00c");
        Until(() => Shown().Contains("> [contract.pdf]"), Shown);
        Answer(s, "Continue");
        Asks("Listing agent for Jane Doe, property 1200 N Lake Shore Dr, Chicago, IL -60610. Shall I submit it?");
        Answer(s, "Submit");
        Asks("Is there anything else?");
        var inbox = Regex.Match(Shown(), @"Orders_(\d{15,18})@orders-inbox\.example");
        Assert.True(inbox.Success, Shown());
        s.Do("tap CloseButton");
        Assert.Equal("DashBoardPage", s.PageName());
        Assert.False(dashboard.BotIconVisible);

        // One order, saved on minimize, when the inbox address came, on submit (with the contract) and on close: submitted
        // under the number that the chat showed.
        JsonObject submitted = null;
        Until(() => (submitted = s.Server.BotOrders.Values.SingleOrDefault()?["ChatBotData"] as JsonObject)?["IsChatCompleted"].GetValue<bool>() == true,
            () => submitted?.ToJsonString());
        Assert.Equal(inbox.Groups[1].Value, submitted["OrderUniqueNumber"].GetValue<string>());
        Assert.Equal("contract.pdf", submitted["FileName"].GetValue<string>());
        Assert.True(submitted["FileSize"].GetValue<int>() > 100);
        Assert.Equal("{\"SalesRepresentative\":null,\"AgentType\":\"Listing\",\"ClientDetails\":\"Jane Doe\",\"PropertyAddress\":\"1200 N Lake Shore Dr, Chicago, IL -60610\",\"AdditionalDetails\":null}",
            submitted["OrderDetails"].ToJsonString());
        Assert.Single(ServiceHelper.GetService<IPowerSnapApiServices>().AppCache.State.StartOrderSubmittedDatetime);
    }

    [Fact]
    public async Task An_order_opened_from_a_quote_answers_the_address_itself_and_saves_the_quote_with_it()
    {
        await using var s = await JobSession.StartAsync();
        s.SignUp();
        s.Do("tap ViewCalculatorCommand");
        s.Do("tap Buyer Estimate");
        Calculators.QuoteJobTests.Pick("State", "Illinois");
        s.Do("set PropertySearchText 1200 Lake");
        s.Do("tap 1200 N Lake Shore Dr, Chicago, IL -60610");
        s.Do("tap DoCalculateCommand");

        s.Do("tap ViewMoreCommand");
        s.Do("tap Open Order");
        Assert.Equal("ChatBotView", s.PageName());
        Asks("Are you the listing agent");
        Answer(s, "Selling");
        // The quote's address goes to the bot without being asked for.
        Asks("What is your client's name?");
        Assert.Contains("\nGot it!\n1200 N Lake Shore Dr, Chicago, IL -60610\nWhat is your client's name?", Shown());
        Type(s, "Jane Doe");
        s.Do("tap SendButton");
        Asks("Who is your sales representative");
        Answer(s, "Not sure");
        Asks("Any additional instructions");
        Answer(s, "None");
        Asks("How would you like to share the purchase contract?");
        Answer(s, "Send via E-mail \n (Max 15 MB)");
        Asks("Please email the contract to Orders_");

        // Saved when the inbox address came, with the quote's inputs and figures.
        JsonObject quote = null;
        Until(() => (quote = s.Server.BotOrders.Values.SingleOrDefault()?["QuoteData"] as JsonObject) != null, () => "no quote saved");
        Assert.Equal("BUYEST", quote["CalculatorCode"].GetValue<string>());
        var input = JsonNode.Parse(quote["InputData"].GetValue<string>())["InputObject"];
        Assert.Contains(input["Fields"].AsArray(), f => f["Value"]?.GetValue<string>() == "1200 N Lake Shore Dr, Chicago, IL -60610");
        Assert.Contains("\"$76,220.00\"", input["OutputObject"]["Body"].ToJsonString());
    }

    [Fact]
    public async Task Five_orders_within_the_hour_hold_the_next_one_back_until_the_oldest_is_an_hour_old()
    {
        await using var s = await JobSession.StartAsync();
        s.SignUp();
        var submitted = ServiceHelper.GetService<IPowerSnapApiServices>().AppCache.State.StartOrderSubmittedDatetime;
        var now = DateTime.Now;
        var recent = new[] { 40, 30, 20, 10 }.Select(minutes => now.AddMinutes(-minutes));

        submitted.AddRange(recent.Prepend(now.AddMinutes(-50.5)));
        s.Do("tap StartOrder");

        Assert.Contains("text: Maximum orders have been reached.  Please wait 9 minutes to submit your next order.", s.Do("page"));
        s.Do("tap OK");
        Assert.Equal(5, submitted.Count);

        submitted.Clear();
        submitted.AddRange(recent.Prepend(now.AddMinutes(-61)));
        s.Do("tap StartOrder");

        Assert.Equal("ChatBotView", s.PageName());
        Assert.Equal(4, submitted.Count);
    }
}
