using System.Net.Http.Json;
using System.Reflection;
using System.Text.Json.Nodes;
using Microsoft.Extensions.DependencyInjection;
using PowerSnap.Host;
using PowerSnap.ViewModels;
using Renvetor.ElneLia.Mobile.Core.Interfaces;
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
        // The settings are for users signed in to their files; leaving the dashboard for the profile tab.
        session.Do("tap LoginButtonClickCommand");
        session.Do("tap ConfirmButtonClickCommand");
        session.Do("go //roottab/profile/profilepage");

        session.Do("tap ProfilePageMoreTappedCommand");
        session.Do("tap Notification Settings");
        var defaults = session.Do("page");
        Assert.Contains("DocumentPush = True", defaults);
        Assert.Contains("MessagePush = True", defaults);
        Assert.Contains("MessageEmail = False", defaults);

        session.Do("set MessagePush false");
        session.Do("set DocumentEmail true");
        session.Do("back");
        var saved = await SavedPreferences("1001");
        Assert.Equal("0", saved["Messaging"]["PushEnabled"].GetValue<string>());
        Assert.Equal("1", saved["Document"]["EmailEnabled"].GetValue<string>());

        session.Do("tap ProfilePageMoreTappedCommand");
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
    public async Task RatingPopupAfterItsIntervalTakesAScoreAndACommentAndSubmitsThem()
    {
        await using var session = await JobSession.StartAsync();
        session.SignUp();
        var services = Phone.Run(() => IPlatformApplication.Current.Services);
        // The app was first used eight days ago: past the first survey's interval (a week), as a calculator's or a file's
        // output page checks before it asks.
        Phone.Run(() => services.GetRequiredService<IPowerSnapApiServices>().AppCache.State.AppRatingModel.AppRatingDateTime = DateTime.Now.AddDays(-8));
        Phone.Run(() => typeof(ViewModelBase).GetMethod("ShowAppRatingPopup", BindingFlags.Instance | BindingFlags.NonPublic)
            .Invoke(services.GetRequiredService<DashBoardPageViewModel>(), new object[] { "Show App Rating Popup From CalculatorPage" }));
        Assert.Contains("How likely are you to recommend PowerSnap", session.Do("page"));

        session.Do("tap SliderValueChangeCommand 10");
        session.Do("tap AppRatingPopupViewSendButton");
        Assert.Contains("What do you like most about PowerSnap?", session.Do("page"));
        session.Do("tap FeedbackTextChanged Quick quotes");
        session.Do("tap AppRatingPopupViewSendButton");
        Assert.Equal("DashBoardPage", session.PageName());

        using var client = new HttpClient();
        var config = JsonNode.Parse(await client.GetStringAsync($"{Environment.GetEnvironmentVariable("POWERSNAP_SERVER")}/api/AppRatingConfig/1001/device"));
        Assert.Equal(10, config["Message"]["Body"]["AppScore"]["Score"].GetValue<int>());
    }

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
        Assert.Contains($"SourceUrl = \"{Environment.GetEnvironmentVariable("POWERSNAP_SERVER")}/pages/privacy\"", privacy);

        session.Do("tap GoToPreviousPageCommand");
        session.Do("tap Terms of Use");
        Assert.Contains("/pages/terms\"", session.Do("page"));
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

        session.Do("tap SendButtonTappedCommand");
        Assert.Contains("Please choose a feature and enter your feedback.", session.Do("page"));
        session.Do("tap OK");

        session.Do("set SelectedItem Saved Quotes");
        session.Do("set MessageValue Saved quotes load fast.");
        session.Do("tap Send");
        var thanks = session.Do("page");
        Assert.Contains("Your feedback has been sent.", thanks);
        session.Do("tap OK");
        Assert.Equal("DashBoardPage", session.PageName());
    }
}
