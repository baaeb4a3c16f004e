// Stand-in server: notification settings, feedback, app rating (Data/app.json), and the privacy and terms pages.
using System.Globalization;
using System.Text.Json.Nodes;

namespace PowerSnap.StandInServer;

public static class SettingsEndpoints
{
    public static void Map(WebApplication app, RouteGroupBuilder api, ServerState state)
    {
        var config = ServerState.Seed("app.json").AsObject();

        // The service reads this answer as plain JSON; an unknown user comes back as UserId "Error:0000".
        api.MapPost("/SaveNotificationSetting", (JsonObject request) =>
        {
            var body = Req.Body(request);
            var userId = Req.Str(body, "UserId");
            lock (state.Lock)
            {
                if (state.User(userId) == null)
                {
                    return Reply.Plain(new { UserId = "Error:0000" });
                }
                state.NotificationSettings[userId] = body["Preference"]?.DeepClone().AsArray() ?? new JsonArray();
                return Reply.Plain(new { UserId = userId, Preference = state.NotificationSettings[userId] });
            }
        });

        api.MapPost("/GetNotificationSettingsInfo", (JsonObject request) =>
        {
            var userId = Req.Str(Req.Body(request), "UserId");
            lock (state.Lock)
            {
                return Reply.Wrapped(new { UserId = userId, Preference = state.NotificationSettings.GetValueOrDefault(userId) ?? new JsonArray() });
            }
        });

        api.MapGet("/FeatureList", () => Reply.Wrapped(new { Feature = config["Feature"] }));

        // The service takes any answer holding "Error" for a refusal.
        api.MapPost("/SendFeedback", (JsonObject request) =>
        {
            var body = Req.Body(request);
            var feature = config["Feature"].AsArray().FirstOrDefault(f => Req.Str(f, "FeatureTypeMasterId") == Req.Str(body, "FeatureTypeMasterId"));
            if (feature == null || string.IsNullOrWhiteSpace(Req.Str(body, "FeedbackText")))
            {
                return Reply.PlainError("ERR_011", "Please choose a feature and enter your feedback.");
            }
            lock (state.Lock)
            {
                state.Feedback.Add(body.DeepClone().AsObject());
            }
            Console.WriteLine($"Feedback from user {Req.Str(body, "UserId")} on {Req.Str(feature, "FeatureTypeName")}: {Req.Str(body, "FeedbackText")}"
                + $" ({Req.Str(body, "AdditionalDetails")}; contact: {Req.Str(body, "UserContactDetail")})");
            return Reply.Plain(new { Status = "Success" });
        });

        api.MapGet("/GetStoreFeedbackConfig", () => Reply.Plain(config["AppFeedbackConfig"]));

        // The user's last score, if any, comes with the survey settings; the service reads plain JSON.
        api.MapGet("/AppRatingConfig/{userId}/{deviceId}", (string userId, string deviceId) =>
        {
            lock (state.Lock)
            {
                return Reply.Plain(new
                {
                    AppRatingConfig = config["AppRatingConfig"],
                    AppFeedbackConfig = config["AppFeedbackConfig"],
                    AppScore = state.Ratings.GetValueOrDefault(userId)
                });
            }
        });

        api.MapPost("/SubmitAppRating", (JsonObject request) =>
        {
            var body = Req.Body(request);
            var userId = Req.Str(body, "UserId");
            var score = body["Score"]?.GetValue<int>() ?? -1;
            lock (state.Lock)
            {
                if (score is < 0 or > 10 || state.User(userId) == null)
                {
                    return Reply.PlainError("ERR_012", "The rating could not be saved.");
                }
                // The app reads the date as Eastern time (GetEstDateTime), as it writes its own copy.
                var eastern = TimeZoneInfo.ConvertTimeBySystemTimeZoneId(DateTime.UtcNow, "America/New_York");
                state.Ratings[userId] = new JsonObject { ["Score"] = score, ["CreatedDate"] = eastern.ToString("s", CultureInfo.InvariantCulture), ["Feedback"] = Req.Str(body, "Feedback") };
            }
            Console.WriteLine($"Rating from user {userId}: {score} {Req.Str(body, "Feedback")}");
            return Reply.Plain(new { Status = "Success" });
        });

        app.MapGet("/pages/privacy", () => Page("Privacy Policy",
            "The stand-in server keeps what the app sends it in memory only, and forgets it when it stops."));
        app.MapGet("/pages/terms", () => Page("Terms of Use",
            "The stand-in server answers the app for development and tests; its figures are not offers of title services."));
    }

    static IResult Page(string title, string text) =>
        Results.Content($"<!DOCTYPE html><html><head><title>{title}</title></head><body><h1>{title}</h1><p>{text}</p></body></html>", "text/html");
}
