using System.Net.Http.Json;
using System.Text.Json.Nodes;
using PowerSnap.Host;
using Xunit;

namespace PowerSnap.Tests.Jobs.Settings;

/// <summary>
/// J22-J25 from the dashboard of a signed-up user: notification settings, feedback, app rating, About.
/// </summary>
[Collection("POWERSNAP_SERVER")]
public class SettingsJobTests
{
    [Fact]
    public async Task NotificationSettingsOpenWithThePushDefaultsAndKeepWhatTheUserChangedOnLeaving()
    {
        await using var session = await JobSession.StartAsync();
        session.SignUp();
        // The settings are for users signed in to their files. The first leave of the dashboard signed in shows the More
        // menu's tip over the settings page.
        session.Do("tap LoginButtonClickCommand");
        session.Do("tap ConfirmButtonClickCommand");
        session.Do("tap \uf141");
        session.Do("tap Notification Settings");
        var tip = session.Do("page");
        Assert.Contains("page: MoreMenuToolTipView (popup)", tip);
        Assert.Contains("route: //roottab/dashboard/dashboardpage/NotificationSettingsPage\n", tip);
        session.Do("tap Got it!");
        var defaults = session.Do("page");
        Assert.Contains("DocumentPush = True", defaults);
        Assert.Contains("MessagePush = True", defaults);
        Assert.Contains("MessageEmail = False", defaults);

        session.Do("tap Push Messages");
        session.Do("tap Email Documents");
        session.Do("back");
        var saved = await SavedPreferences("1001");
        Assert.Equal("0", saved["Messaging"]["PushEnabled"].GetValue<string>());
        Assert.Equal("1", saved["Document"]["EmailEnabled"].GetValue<string>());

        session.Do("tap \uf141");
        session.Do("tap Notification Settings");
        var reopened = session.Do("page");
        Assert.Contains("MessageAll = False", reopened);
        Assert.Contains("DocumentEmail = True", reopened);
    }

    /// <summary>The user's preferences as the server keeps them, by type.</summary>
    private static async Task<Dictionary<string, JsonNode>> SavedPreferences(string userId)
    {
        using var client = new HttpClient();
        var response = await client.PostAsJsonAsync($"{Environment.GetEnvironmentVariable("POWERSNAP_SERVER")}/api/GetNotificationSettingsInfo",
            new { Message = new { Body = new { UserId = userId } } });
        var text = await response.Content.ReadAsStringAsync();
        var body = JsonNode.Parse(text.Substring(1, text.Length - 2).Replace("\\", string.Empty))["Message"]["Body"];
        return body["Preference"].AsArray().ToDictionary(p => p["Type"].GetValue<string>(), p => p);
    }

    [Fact]
    public async Task RatingSurveyAfterItsIntervalThenTheLikeQuestionAfterAHighScoreAsksTheStoreOnYes()
    {
        await using var session = await JobSession.StartAsync();
        session.SignUp();
        // A week (the first survey's interval) after the first use, a calculator's output asks for a score.
        AgeKeptSurveyDate(8);
        session.Relaunch();
        JobSession.WaitFor(() => session.PageName() == "DashBoardPage");
        session.Do("tap ViewCalculatorCommand");
        session.Do("tap Buyer Estimate");
        Calculators.QuoteJobTests.Pick("State", "Illinois");
        session.Do("set PropertySearchText 1200 Lake");
        session.Do("tap 1200 N Lake Shore Dr, Chicago, IL -60610");
        session.Do("tap DoCalculateCommand");
        Assert.Contains("How likely are you to recommend PowerSnap", session.Do("page"));

        session.Do("tap SliderValueChangeCommand 10");
        session.Do("tap AppRatingPopupViewSendButton");
        Assert.Contains("What do you like most about PowerSnap?", session.Do("page"));
        session.Do("tap FeedbackTextChanged Quick quotes");
        session.Do("tap AppRatingPopupViewSendButton");
        Assert.Equal("CalculatorOutputPage", session.PageName());
        JsonObject rating;
        lock (session.Server.Lock)
        {
            rating = session.Server.Ratings["1001"];
        }
        Assert.Equal(10, rating["Score"].GetValue<int>());
        Assert.Equal("Quick quotes", rating["Feedback"].GetValue<string>());

        // A month (the review interval) after that score, the dashboard asks whether the user likes the app.
        lock (session.Server.Lock)
        {
            rating["CreatedDate"] = DateTime.Parse(rating["CreatedDate"].GetValue<string>()).AddDays(-31).ToString("s");
        }
        session.Relaunch();
        var printed = new StringWriter();
        var console = Console.Out;
        Console.SetOut(TextWriter.Synchronized(printed));
        try
        {
            JobSession.WaitFor(() => session.Do("page").Contains("Do you like PowerSnap!?"));
            session.Do("tap Yes");
            JobSession.WaitFor(() => printed.ToString().Contains("StoreReview stand-in: no app store here, no review requested."));
        }
        finally
        {
            Console.SetOut(console);
        }
        Assert.Equal("DashBoardPage", session.PageName());
    }

    [Fact]
    public async Task LikeQuestionAnsweredNoOpensTheFeedbackPage()
    {
        await using var session = await JobSession.StartAsync();
        // The user gave 9 a month ago (the server keeps the score and its Eastern time).
        lock (session.Server.Lock)
        {
            var eastern = TimeZoneInfo.ConvertTimeBySystemTimeZoneId(DateTime.UtcNow, "America/New_York");
            session.Server.Ratings["1001"] = new JsonObject { ["Score"] = 9, ["CreatedDate"] = eastern.AddDays(-31).ToString("s") };
        }
        session.SignUp();

        JobSession.WaitFor(() => session.Do("page").Contains("Do you like PowerSnap!?"));
        session.Do("tap No");
        Assert.Equal("SendUsFeedbackPage", session.PageName());
    }

    /// <summary>Moves the date the app keeps for its rating survey back by some days, as if they had passed.</summary>
    private static void AgeKeptSurveyDate(int days)
    {
        var file = Path.Combine(Phone.Run(() => FileSystem.AppDataDirectory), PowerSnap.Helpers.Constants.AppCacheFileName);
        var state = JsonNode.Parse(File.ReadAllText(file));
        state["AppRatingModel"]["AppRatingDateTime"] = state["AppRatingModel"]["AppRatingDateTime"].GetValue<DateTime>().AddDays(-days);
        File.WriteAllText(file, state.ToJsonString());
    }

    /// <summary>
    /// Waits for what the app shows after a pause of its own (the like question and the review wait five seconds, a
    /// relaunch reaches the dashboard after the launch page).
    /// </summary>
    [Fact]
    public async Task AboutShowsTheVersionAndOpensThePrivacyPolicyAndTermsFromTheSettings()
    {
        await using var session = await JobSession.StartAsync();
        session.SignUp();

        session.Do("tap DashBoardMoreTappedCommand");
        session.Do("tap About");
        var about = session.Do("page");
        Assert.Equal("AboutPage", session.PageName());
        Assert.Contains($"VersionNumber = \"{AppInfo.VersionString}\"", about);

        session.Do("tap Privacy Policy");
        var privacy = session.Do("page");
        Assert.Contains("PageTitle = \"Privacy Policy\"", privacy);
        Assert.Contains($"web: {Environment.GetEnvironmentVariable("POWERSNAP_SERVER")}/pages/privacy\n      Privacy Policy\n      The stand-in server keeps", privacy);

        session.Do("tap GoToPreviousPageCommand");
        session.Do("tap Terms of Use");
        Assert.Contains("/pages/terms\n      Terms of Use\n", session.Do("page"));
        session.Do("tap GoToPreviousPageCommand");
        session.Do("tap GoToPreviousPageCommand");
        Assert.Equal("DashBoardPage", session.PageName());
    }

    [Fact]
    public async Task FeedbackFromTheFloatingButtonIsRefusedEmptyThenSent()
    {
        await using var session = await JobSession.StartAsync();
        session.SignUp();

        session.Do("tap FloatButtonTappedCommand");
        session.Do("tap Send us feedback");
        Assert.Contains("FeatureListView = [6] Select | Calculators", session.Do("page"));

        // Without a feature and three letters the app keeps SEND off, so a tap sends nothing; the command run anyway is
        // refused by the server, whose message the app shows.
        session.Do("set MessageValue ok");
        session.Do("tap SEND");
        Assert.Contains("IsSendButtonEnabled = False", session.Do("page"));
        Assert.Equal("SendUsFeedbackPage", session.PageName());
        session.Do("tap SendButtonTappedCommand");
        Assert.Contains("Please choose a feature and enter your feedback.", session.Do("page"));
        session.Do("tap OK");

        session.Do("set SelectedItem Saved Quotes");
        session.Do("set MessageValue Saved quotes load fast.");

        // A contact that is neither a phone number nor an email is refused, and nothing is sent.
        session.Do("set UserContactDetail abc");
        session.Do("tap Send");
        Assert.Contains("Enter valid Contact Details", session.Do("page"));
        session.Do("tap OK");
        Assert.DoesNotContain("Your feedback has been sent.", session.Do("page"));
        session.Do("set UserContactDetail ada@example.com");
        session.Do("tap Send");
        var thanks = session.Do("page");
        Assert.Contains("Your feedback has been sent.", thanks);
        session.Do("tap OK");
        Assert.Equal("DashBoardPage", session.PageName());
    }
}
