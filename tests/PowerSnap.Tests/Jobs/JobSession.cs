using System.Net;
using System.Net.Sockets;
using System.Reflection;
using Microsoft.AspNetCore.Builder;
using Microsoft.Extensions.DependencyInjection;
using PowerSnap.Host;
using Renvetor.ELLETEC.Mobile.Core.Services;
using Renvetor.ElneLia.Mobile.Core.Models;

namespace PowerSnap.Tests.Jobs;

/// <summary>
/// One run of the app for a job test: the stand-in server on a free loopback port, a fresh phone (no app data), and the
/// app started as stubs/Host starts it. Tests drive it with the host's line commands.
/// </summary>
public sealed class JobSession : IAsyncDisposable
{
    private readonly WebApplication _server;

    private JobSession(WebApplication server)
    {
        _server = server;
    }

    /// <summary>What the screen showed when the app had started.</summary>
    public string FirstScreen { get; private set; }

    public static async Task<JobSession> StartAsync()
    {
        var listener = new TcpListener(IPAddress.Loopback, 0);
        listener.Start();
        var origin = $"http://127.0.0.1:{((IPEndPoint)listener.LocalEndpoint).Port}";
        listener.Stop();
        var server = global::PowerSnap.StandInServer.StandInServer.Build(new[] { "--urls", origin });
        await server.StartAsync();
        Environment.SetEnvironmentVariable("POWERSNAP_SERVER", origin);

        Phone.Start();
        var session = new JobSession(server);
        session.Relaunch(freshInstall: true);
        return session;
    }

    /// <summary>
    /// Starts the app again on the same phone, with the data it left (or none, as after a fresh install), and returns what
    /// the screen shows first.
    /// </summary>
    public string Relaunch(bool freshInstall = false)
    {
        Phone.Run(() =>
        {
            if (freshInstall)
            {
                Preferences.Default.Clear();
                SecureStorage.Default.RemoveAll();
                foreach (var folder in new[] { FileSystem.AppDataDirectory, FileSystem.CacheDirectory })
                {
                    if (Directory.Exists(folder))
                    {
                        foreach (var file in Directory.GetFiles(folder, "*", SearchOption.AllDirectories))
                        {
                            File.Delete(file);
                        }
                    }
                }
            }
            // Popups of an earlier run's window are gone with it.
            ((List<Renvetor.ELLETEC.Mobile.Core.Pages.PopupPage>)typeof(MopupService)
                .GetField("_popupStack", BindingFlags.Instance | BindingFlags.NonPublic)
                .GetValue(MopupService.Instance)).Clear();
        });
        // The view models of an earlier run's app would still answer the new app's navigation messages.
        CommunityToolkit.Mvvm.Messaging.WeakReferenceMessenger.Default.Reset();
        // The chat bot keeps its connection in statics, which a new app process starts without: the secret and the
        // client of an earlier run's server, and a chat left open.
        global::PowerSnap.ViewModels.ChatBot.BotConnectorService.ChatBotDirectlineSecret = null;
        global::PowerSnap.ViewModels.ChatBot.BotConnectorService.Client = null;
        global::PowerSnap.ViewModels.ChatBot.BotConnectorService.Started = false;
        global::PowerSnap.ViewModels.ChatBot.BotConnectorService.ConversationId = null;
        global::PowerSnap.ViewModels.ChatBot.ChatBotPageViewModel.BotService = null;
        global::PowerSnap.ViewModels.ChatBot.ChatBotPageViewModel.IsSubscribed = false;
        // The rating settings the app fetched once in an earlier run (a new process fetches them again).
        global::PowerSnap.App.AppRatingConfigDetail = null;
        while (Phone.Answers.TryDequeue(out _))
        {
        }
        FirstScreen = global::PowerSnap.Host.Program.Launch();
        return FirstScreen;
    }

    /// <summary>Runs a line command and returns what the phone printed.</summary>
    public string Do(string line)
    {
        return Phone.Execute(line);
    }

    /// <summary>
    /// Signs a new user up from the first screen as a user does (J1-J3): the mobile number, the code the server sent, the
    /// profile, the company, closing the dashboard's first-use tips; leaves the app on the dashboard and returns what it
    /// shows there. The default number is the one the server's seeded files belong to.
    /// </summary>
    public string SignUp(string phone = "5552345678", string company = "Lakeshore Title")
    {
        Expect("WelcomeLaunchPage", $"set MobileNumber {phone}", "tap MobileNumberEntryCommand");
        Expect("VerifyOtpPage", "tap SendCodeCommand");
        Expect("ProfilePage", $"set Otp {Code(phone)}", "tap OtpEntryCommand", "tap VerifyOtpCommand");
        Expect("CompanyListPage", "set FirstName Ada", "set LastName Byron", $"set Email ada{phone}@example.com",
            "tap EmailUnfocusedCommand", "tap SaveUpdateUserCommand");
        Do($"tap SelectedCompanyCommand {company}");
        Do("tap CompanySelectCommand");
        // The dashboard's first-use tips, each closed by its "Got it!".
        Tips = string.Empty;
        while (PageName().EndsWith("ToolTipView"))
        {
            Tips += Do("page") + Do("tap Got it!");
        }
        Expect("DashBoardPage");
        return Do("page");
    }

    /// <summary>What the first-use tips that SignUp closed showed.</summary>
    public string Tips { get; private set; }

    /// <summary>Waits (up to 15 seconds) until the phone shows what is looked for, as a user waits out a splash or a timer.</summary>
    public static void WaitFor(Func<bool> shown)
    {
        for (var tries = 0; !shown(); tries++)
        {
            Xunit.Assert.True(tries < 30, "not shown after 15 seconds");
            Thread.Sleep(500);
        }
    }

    /// <summary>Runs the lines, then fails with what the phone printed unless the page is the one expected.</summary>
    private void Expect(string page, params string[] lines)
    {
        var printed = string.Concat(lines.Select(Do));
        if (PageName() != page)
        {
            throw new InvalidOperationException($"expected {page}, the phone shows:\n{printed}{Do("page")}");
        }
    }

    /// <summary>The page on screen, on the phone's main thread: the top popup, else the Shell's page.</summary>
    public static Page ShownPage()
    {
        return MopupService.Instance.PopupStack.LastOrDefault() ?? Shell.Current.CurrentPage;
    }

    /// <summary>The name of the page shown now (the top popup first).</summary>
    public string PageName()
    {
        var line = Phone.Execute("page").Split('\n').LastOrDefault(l => l.StartsWith("page: ")) ?? string.Empty;
        return line.Length > 6 ? line.Substring(6).Split(' ', '(')[0].Trim() : string.Empty;
    }

    /// <summary>What the stand-in server holds now, to check what a job stored there.</summary>
    public global::PowerSnap.StandInServer.ServerState Server => _server.Services.GetRequiredService<global::PowerSnap.StandInServer.ServerState>();

    /// <summary>
    /// The app's own settings file, read as MauiProgram reads it (POWERSNAP_SERVER's origin in place of the default), for
    /// a view model or service that a test makes alone.
    /// </summary>
    public static AppSettings Settings()
    {
        using var file = typeof(global::PowerSnap.MauiProgram).Assembly.GetManifestResourceStream("PowerSnap.appsettings.json");
        return AppSettingsLoader.Load(file);
    }

    /// <summary>The last one-time code the server issued for a phone number or email address.</summary>
    public string Code(string phoneOrEmail)
    {
        return global::PowerSnap.StandInServer.StandInServer.LastCode(phoneOrEmail);
    }

    public async ValueTask DisposeAsync()
    {
        Environment.SetEnvironmentVariable("POWERSNAP_SERVER", null);
        await _server.StopAsync();
        await _server.DisposeAsync();
    }
}
