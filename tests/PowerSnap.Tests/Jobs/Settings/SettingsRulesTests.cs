using System.Reflection;
using System.Text.Json.Nodes;
using Microsoft.Extensions.DependencyInjection;
using PowerSnap.Host;
using PowerSnap.ViewModels;
using Renvetor.ElneLia.Mobile.Core.Interfaces;
using Renvetor.ElneLia.Mobile.Core.Services.Infrastructure;
using Renvetor.ElneLia.Mobile.Core.Services.Response;
using Renvetor.ElneLia.Mobile.Models.Models;
using Xunit;

namespace PowerSnap.Tests.Jobs.Settings;

/// <summary>
/// The rules the rating and notification jobs rest on, on the dashboard of a signed-up user: when the rating survey is
/// due, when the dashboard asks whether the user likes the app, and when the default alerts are saved.
/// </summary>
[Collection("POWERSNAP_SERVER")]
public class SettingsRulesTests : IClassFixture<SignedUpApp>
{
    private readonly JobSession _session;

    public SettingsRulesTests(SignedUpApp app)
    {
        _session = app.Session;
    }

    private static ClientState State => Phone.Run(() => IPlatformApplication.Current.Services.GetRequiredService<IPowerSnapApiServices>().AppCache.State);

    private static DashBoardPageViewModel Dashboard => Phone.Run(() => IPlatformApplication.Current.Services.GetRequiredService<DashBoardPageViewModel>());

    /// <summary>The stand-in server's survey settings (Data/app.json), with a score when the user gave one.</summary>
    private static AppRatingConfigDetails Config(bool surveyEnabled, bool feedbackEnabled, AppScore score) => new AppRatingConfigDetails
    {
        AppRatingConfig = new AppRatingConfig { SurveyEnabled = surveyEnabled, FirstSurvey = 10080, SurveyAcceptedInterval = 129600, TitleText = "How likely are you to recommend PowerSnap?" },
        AppFeedbackConfig = new AppFeedbackConfig { FeedbackEnabled = feedbackEnabled, MinWootricScore = 9, ReviewPopupInterval = 43200 },
        AppScore = score
    };

    [Theory]
    [InlineData(true, 10079, false)]   // a minute short of the first survey's week
    [InlineData(true, 10081, true)]    // due: shown, and the next one due the accepted interval (90 days) later
    [InlineData(false, 10081, false)]  // surveys off on the server
    public async Task RatingSurveyIsDueOnceItsIntervalHasPassedSinceTheLastOne(bool surveyEnabled, int minutesAgo, bool shown)
    {
        var last = DateTime.Now.AddMinutes(-minutesAgo);
        var model = new AppRatingModel { AppRatingDateTime = last, AppRatingIntervalDaysInMin = 10080 };
        Phone.Run(() =>
        {
            App.AppRatingConfigDetail = Config(surveyEnabled, true, null);
            State.AppRatingModel = model;
        });

        var survey = Phone.Run(() => (Task)typeof(ViewModelBase).GetMethod("ShowAppRatingPopup", BindingFlags.Instance | BindingFlags.NonPublic)
            .Invoke(Dashboard, new object[] { "Show App Rating Popup From CalculatorPage" }));

        Assert.Equal(shown ? "AppRatingPopupView" : "DashBoardPage", _session.PageName());
        Assert.Equal(shown ? 129600 : 10080, model.AppRatingIntervalDaysInMin);
        Assert.Equal(shown, model.AppRatingDateTime > last);
        if (shown)
        {
            _session.Do("tap Not Now");
        }
        await survey;
    }

    [Theory]
    [InlineData(null, 40, true, false)]  // never scored
    [InlineData(10, 29, true, false)]    // within the review interval (30 days) since the score
    [InlineData(8, 40, true, false)]     // below the lowest score that asks (9)
    [InlineData(9, 40, false, false)]    // feedback off on the server
    [InlineData(9, 40, true, true)]      // answered already
    public async Task LikeQuestionIsNotAskedWithoutAHighScoreOlderThanTheReviewInterval(int? score, int daysAgo, bool feedbackEnabled, bool answered)
    {
        var eastern = TimeZoneInfo.ConvertTimeBySystemTimeZoneId(DateTime.UtcNow, "America/New_York");
        Phone.Run(() =>
        {
            App.AppRatingConfigDetail = Config(true, feedbackEnabled,
                score == null ? null : new AppScore { Score = score.Value, CreatedDate = eastern.AddDays(-daysAgo).ToString("s") });
            State.IsAppRatingClicked = answered;
        });

        var question = Phone.Run(() => Dashboard.ShowDoYouLikePowerSnapPopup());

        // Where it asks (SettingsJobTests), the dashboard waits five seconds first.
        Assert.True(question.IsCompleted);
        await question;
    }

    [Theory]
    [InlineData(false, "1001", true)]   // the first time: document, task and messaging alerts by push only
    [InlineData(true, "1001", false)]   // saved once already: nothing is sent again
    [InlineData(false, "9999", false)]  // refused (a user the server doesn't know): not marked saved, so tried again later
    public async Task DefaultAlertsAreSavedOnceAndOnlyMarkedSavedWhenTheServerKeptThem(bool savedBefore, string userId, bool saved)
    {
        var state = State;
        var user = state.UserInfo.UserId;
        lock (_session.Server.Lock)
        {
            _session.Server.NotificationSettings.Remove(userId);
        }
        state.MessageNotificationDefaultSettingsSaved = savedBefore;
        state.UserInfo.UserId = userId;
        try
        {
            await Phone.Run(() => (Task)typeof(ViewModelBase).GetMethod("CheckAndInsertDefaultSettings", BindingFlags.Instance | BindingFlags.NonPublic)
                .Invoke(Dashboard, null));
        }
        finally
        {
            state.UserInfo.UserId = user;
        }

        Assert.Equal(savedBefore || saved, state.MessageNotificationDefaultSettingsSaved);
        JsonArray kept;
        lock (_session.Server.Lock)
        {
            kept = _session.Server.NotificationSettings.GetValueOrDefault(userId);
        }
        Assert.Equal(saved ? "Document 1 0 0, Task 1 0 0, Messaging 1 0 0" : null,
            kept == null ? null : string.Join(", ", kept.Select(p => $"{p["Type"]} {p["PushEnabled"]} {p["TextEnabled"]} {p["EmailEnabled"]}")));
    }
}
