// Stand-in server: builds the one ASP.NET Core program that stands in for every server the app calls
// (the PowerSnap API under /api, and the sign-in, bot and address services). State lives in memory.
using System.Text.Json.Nodes;

namespace PowerSnap.StandInServer;

public static class StandInServer
{
    /// <summary>
    /// Builds the server; Program.cs runs it, tests start it with --urls http://127.0.0.1:{port}.
    /// </summary>
    public static WebApplication Build(string[] args)
    {
        var builder = WebApplication.CreateBuilder(new WebApplicationOptions
        {
            Args = args,
            ContentRootPath = AppContext.BaseDirectory
        });
        var state = new ServerState();
        builder.Services.AddSingleton(state);
        var app = builder.Build();
        var api = app.MapGroup("/api");
        UserEndpoints.Map(api, state);
        OtpEndpoints.Map(api, state);
        CompanyEndpoints.Map(api, state);
        AddressEndpoints.Map(app, api, state);
        CalculatorEndpoints.Map(api, state);
        QuoteEndpoints.Map(api, state);
        MailEndpoints.Map(api, state);
        SettingsEndpoints.Map(app, api, state);
        TeamsEndpoints.Map(api, state);
        IdentityEndpoints.Map(app, api, state);
        FileEndpoints.Map(api, state);
        BotEndpoints.Map(app, api, state);
        return app;
    }

    /// <summary>
    /// The last one-time code issued for a phone number or email address (the console shows it too).
    /// </summary>
    public static string LastCode(string phoneOrEmail) => OneTimeCodes.Last(phoneOrEmail);
}
