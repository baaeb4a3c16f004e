using Xunit;

namespace PowerSnap.Tests.Jobs.Settings;

/// <summary>
/// J22-J25 from the dashboard of a signed-up user: notification settings, feedback, app rating, About.
/// </summary>
[Collection("POWERSNAP_SERVER")]
public class SettingsJobTests
{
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
