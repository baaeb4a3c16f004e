using System.Reflection;
using System.Windows.Input;
using PowerSnap.Host;
using Xunit;

namespace PowerSnap.Tests.Jobs.Files;

/// <summary>
/// Signing in for the Files tab, browsing the files, a file's details, its messages; one app run a job, from
/// sign-up on a new phone (the server's seeded files belong to the number SignUp uses). The first leave of the dashboard
/// signed in shows the More menu's tip over the page reached, closed by its Got it!.
/// </summary>
[Collection("POWERSNAP_SERVER")]
public class FilesJobTests
{
    private const string Phone1 = "5552345678";

    /// <summary>Signs up and signs in for Files, leaving the app on the Files tab.</summary>
    private static async Task<JobSession> SignedInAsync()
    {
        var session = await JobSession.StartAsync();
        session.SignUp(Phone1);
        session.Do("tap RightButtonClickCommand");
        Assert.Equal("LoginConfirmationPage", session.PageName());
        session.Do("tap ConfirmButtonClickCommand");
        return session;
    }

    /// <summary>Runs a command of the view model on screen with an item of one of its lists, as tapping that row does.</summary>
    private static void TapRow(string command, string list, Func<object, bool> row)
    {
        Phone.Run(() =>
        {
            var page = JobSession.ShownPage();
            var model = page.BindingContext;
            var items = (System.Collections.IEnumerable)model.GetType().GetProperty(list).GetValue(model);
            ((ICommand)model.GetType().GetProperty(command).GetValue(model)).Execute(items.Cast<object>().First(row));
        });
        Phone.Execute("page");
    }

    private static object Model()
    {
        return Phone.Run(() => JobSession.ShownPage().BindingContext);
    }

    [Fact]
    public async Task FilesTabSignsInThroughTheIdentityServiceAndKeepsTheTokens()
    {
        await using var session = await SignedInAsync();

        var dashboard = session.Do("page");
        Assert.Equal("DashBoardPage", session.PageName());
        Assert.Contains("OrderRefNum=LKT-24001", dashboard);
        var tokens = Phone.Run(() => App.Services.AppCache.State.AuthInfo);
        Assert.False(string.IsNullOrEmpty(tokens.RefreshToken));
        Assert.True(session.Server.AccessTokens.ContainsKey(tokens.AccessToken));
    }

    /// <summary>
    /// The token runs out on the server: the next call sends the user to sign in again, since this phone has no
    /// biometrics to refresh the token with; the refresh token kept then gets a new access token (as a biometric
    /// re-sign-in asks for it).
    /// </summary>
    [Fact]
    public async Task ExpiredTokenAsksForTheSignInAgainAndTheKeptRefreshTokenRenewsIt()
    {
        await using var session = await SignedInAsync();
        var expired = Phone.Run(() => App.Services.AppCache.State.AuthInfo.AccessToken);
        lock (session.Server.Lock)
        {
            session.Server.AccessTokens[expired] = DateTime.UtcNow.AddSeconds(-1);
        }

        session.Do("tap FetchFileDetailCommand LKT-24001");
        session.Do("tap Got it!");
        Assert.Equal("LoginConfirmationPage", session.PageName());
        session.Do("tap BiometricToggleCommand");
        Assert.Contains("Biometric sign-in is not set up on this device.", session.Do("page"));
        session.Do("tap OK");
        session.Do("tap BiometricReLaunchCommand");
        Assert.Equal("LoginConfirmationPage", session.PageName());
        session.Do("tap ConfirmButtonClickCommand");

        Assert.Contains("OrderRefNum=LKT-24001", session.Do("page"));
        var state = Phone.Run(() => App.Services.AppCache.State);
        Assert.NotEqual(expired, state.AuthInfo.AccessToken);
        var refreshed = (await App.Services.LoginService.RefreshAccessToken(state.CurrentTenantDetails, state.AuthInfo.RefreshToken)).Data.accessToken;
        Assert.True(session.Server.AccessTokens[refreshed] > DateTime.UtcNow);
    }

    [Fact]
    public async Task FilesAreListedWithBadgesAndFilteredByStatus()
    {
        await using var session = await SignedInAsync();
        Assert.Contains("OrderRefNum=LKT-24001, OrdStatus=Open", session.Do("page"));
        Assert.Contains("DocumentCount=2, ProgressCount=3, MessageCount=1", session.Do("page"));

        session.Do("tap FilterTappedCommand");
        session.Do("tap FilterFilesTappedCommand Closed");
        session.Do("tap \uf00d");

        var closed = session.Do("page");
        Assert.Contains("CollectionList = [1] FileCardListResponse { OrderRefNum=LKT-24017, OrdStatus=Closed", closed);
        Assert.Contains("FileChipText = \"Closed\"", closed);

        lock (session.Server.Lock)
        {
            session.Server.File("LKT-24001")["OrdStatus"] = "Closed";
        }
        session.Do("tap RefreshCollectionCommand");
        Assert.Contains("CollectionList = [2] FileCardListResponse { OrderRefNum=LKT-24001, OrdStatus=Closed", session.Do("page"));

        // A shorter period leaves out the file ordered four months ago (the seeded dates keep their distance from today).
        session.Do("tap FilterTappedCommand");
        session.Do("tap FilterDatesTappedCommand Past 3 Months");
        session.Do("tap \uf00d");
        Assert.Contains("CollectionList = [1] FileCardListResponse { OrderRefNum=LKT-24001, OrdStatus=Closed", session.Do("page"));

        // Shared with me is on from the start: the closed files of the teammate whose invite was accepted come with a
        // refresh, and leave with the filter turned off.
        lock (session.Server.Lock)
        {
            session.Server.File("SSS-31005")["OrdStatus"] = "Closed";
            session.Server.Invites.Add(new global::PowerSnap.StandInServer.TeamInvite { Id = 1, InviterName = "Sam Teammate", InviterPhone = "5559876543", InviteePhone = Phone1, IsFullAccess = true, Status = "Accepted" });
        }
        session.Do("tap RefreshCollectionCommand");
        var shared = session.Do("page");
        Assert.Contains("IsSharedWithMeSelected = True", shared);
        Assert.Contains("CollectionList = [2]", shared);
        Assert.Contains("OrderRefNum=SSS-31005, OrdStatus=Closed", shared);
        session.Do("tap FilterTappedCommand");
        session.Do("tap FilterSharedTappedCommand");
        session.Do("tap \uf00d");
        Assert.Contains("CollectionList = [1] FileCardListResponse { OrderRefNum=LKT-24001, OrdStatus=Closed", session.Do("page"));

        // Load more shows the next page of the list after the first 20 cards.
        lock (session.Server.Lock)
        {
            for (var n = 0; n < 20; n++)
            {
                var copy = session.Server.File("LKT-24001").DeepClone().AsObject();
                copy["OrderRefNum"] = $"LKT-25{n:D3}";
                session.Server.Files.Add(copy);
            }
        }
        session.Do("tap RefreshCollectionCommand");
        Assert.Contains("CollectionList = [20]", session.Do("page"));
        session.Do("tap LoadMoreCollectionData");
        Assert.Contains("CollectionList = [21]", session.Do("page"));
    }

    [Fact]
    public async Task PushNotificationOpensItsFile()
    {
        await using var session = await SignedInAsync();

        Phone.Run(() =>
        {
            var push = new Android.OS.Bundle();
            push.PutString("gcm.notification.title", "New message");
            push.PutString("gcm.notification.body", "Dana Whitfield wrote on LKT-24017");
            push.PutString("orderrefnum", "LKT-24017");
            push.PutString("type", "Messaging");
            push.PutString("requestortype", "Listing Agent");
            new PowerSnap.Platforms.FirebaseMessagingService().OnMessageReceived(new Firebase.Messaging.RemoteMessage(push));
            Android.App.NotificationManager.FromContext(null).GetActiveNotifications().Last().Notification.ContentIntent.Send();
        });
        // The push leaves the dashboard twice before the tip is closed, and each leave shows it.
        while (session.PageName() == "MoreMenuToolTipView")
        {
            session.Do("tap Got it!");
        }

        var file = session.Do("page");
        Assert.Equal("FileCardOutputPage", session.PageName());
        Assert.Contains("documents/LKT-24017/0", file);
        Assert.Contains("SelectedTab = \"Messages\"", file);
    }

    [Fact]
    public async Task FileDetailsReachTheContactsAndClearTheBadgeOfTheTabViewed()
    {
        await using var session = await SignedInAsync();
        session.Do("tap FetchFileDetailCommand LKT-24001");
        session.Do("tap Got it!");
        Assert.Equal("FileCardOutputPage", session.PageName());

        session.Do("tap HeaderItemTappedCommand Documents");
        session.Do("tap HeaderItemTappedCommand Contacts");
        var dialed = session.Do("tap PhoneNumberTappedCommandContactTab 3125550111");
        var emailed = session.Do("tap EmailItemTappedCommand dana.whitfield@lakeshore-title.test");
        var location = Phone.Run(() => ((PowerSnap.ViewModels.FileCardOutputPageViewModel)Model()).FileDetailInfo.ClosingLocation);
        Phone.Run(() => ((PowerSnap.ViewModels.FileCardOutputPageViewModel)Model()).ClosingLocationTappedCommand.Execute(location));
        var mapped = session.Do("page");

        Assert.Contains("dialer: call 3125550111", dialed);
        Assert.Contains("email: to dana.whitfield@lakeshore-title.test", emailed);
        Assert.Contains("map: 200 W Madison St, Chicago, IL 60606", mapped);
        Assert.Contains("SelectedTab = \"Contacts\"", mapped);
        Assert.Contains($"{Phone1}|LKT-24001|Documents", session.Server.Viewed.Keys);
    }

    [Fact]
    public async Task MessageThreadIsReadAndAMessageSent()
    {
        await using var session = await SignedInAsync();
        session.Do("tap FetchFileDetailCommand LKT-24001");
        session.Do("tap Got it!");
        session.Do("tap HeaderItemTappedCommand Messages");

        TapRow("ContactSelectedCommand", "MsgContactList", c => ((Renvetor.ElneLia.Mobile.Models.Models.MessageContact)c).Name == "Dana Whitfield");
        var thread = session.Do("page");
        session.Do("set CurrentMessage The buyer asks to close on Friday.");
        Phone.Run(() =>
        {
            var page = JobSession.ShownPage();
            var send = page.GetVisualTreeDescendants().OfType<Button>().First(b => b.AutomationId == "MessageSendButton");
            ((IButtonController)send).SendPressed();
            ((IButtonController)send).SendReleased();
            ((IButtonController)send).SendClicked();
        });
        session.Do("page");

        Assert.Contains("The title commitment is uploaded.", thread);
        var messages = session.Server.File("LKT-24001")["Messages"][0]["Thread"].AsArray();
        Assert.All(messages, m => Assert.True(m["IsRead"].GetValue<bool>()));
        Assert.Equal("The buyer asks to close on Friday.", messages.Last()["MessageText"].GetValue<string>());
    }

    [Fact]
    public async Task DocumentsAreDownloadedEmailedAndSharedWithTheProgress()
    {
        await using var session = await SignedInAsync();
        // The first leave of the dashboard: the More menu's tip lies over the file's page, on the Shell's stack beneath it.
        session.Do("tap FetchFileDetailCommand LKT-24001");
        var tip = session.Do("page");
        Assert.Contains("page: MoreMenuToolTipView (popup)", tip);
        Assert.Contains("route: //roottab/dashboard/dashboardpage/FileCardOutputPage\n", tip);
        session.Do("tap Got it!");
        session.Do("tap HeaderItemTappedCommand Documents");

        var opened = session.Do("tap DownloadDocumentCommand Closing Disclosure");
        var path = opened.Split("launcher: open file ")[1].Split(" (")[0];
        Assert.EndsWith("/files/Documents/Closing Disclosure.pdf", path);
        Assert.Contains("(LKT-24001 Closing Disclosure) Tj", File.ReadAllText(path));

        session.Do("tap DocumentMenuTappedCommand Title Commitment");
        session.Do("tap Email");
        Assert.Equal("FileCardSharePage", session.PageName());
        session.Do("type To buyer@example.com");
        session.Do("type To seller@example.com");
        session.Do("type Brief Message The title commitment, as promised.");
        session.Do("tap SEND");
        Assert.Contains("Your email has been sent.", session.Do("page"));
        session.Do("tap OK");
        Assert.Equal("FileCardOutputPage", session.PageName());

        session.Do("tap FileCardPowerButtonTappedCommand");
        session.Do("tap Share Progress and Documents");
        session.Do("tap AttachTappedCommand");
        session.Do("tap Closing Disclosure");
        session.Do("tap Title Commitment");
        session.Do("tap ATTACH");
        session.Do("tap OpenContactCommand");
        Phone.Run(() =>
        {
            var popup = Renvetor.ELLETEC.Mobile.Core.Services.MopupService.Instance.PopupStack
                .OfType<Renvetor.ElneLia.Mobile.Shared.Controls.CustomPopupDrawer.FileCardEmailContactListPopup>().Last();
            popup.ContactSelectedCommand.Execute(popup.FilteredFileContactList.First(c => c.Name == "Dana Whitfield"));
        });
        session.Do("tap ADD");
        session.Do("set IsAttachProgress true");
        session.Do("set MessageValue Where the file stands.");
        session.Do("tap SendButtonTappedCommand");
        Assert.Contains("Document(s) and File Progress Shared!", session.Do("page"));
        session.Do("tap Exit");

        Assert.Equal("FileCardOutputPage", session.PageName());
        var mails = session.Server.FileMails;
        Assert.Equal("seller@example.com;buyer@example.com", mails[0]["Email"].GetValue<string>());
        Assert.EndsWith("/api/documents/LKT-24001/0", mails[0]["DocumentUrl"].GetValue<string>());
        Assert.Equal("dana.whitfield@lakeshore-title.test", mails[1]["Email"].GetValue<string>());
        Assert.Equal(new[] { "Closing Disclosure", "Title Commitment" }, mails[1]["Documents"].AsArray().Select(d => d["Name"].GetValue<string>()));
        Assert.Equal(new[] { "Order received", "Title search", "Closing scheduled" }, mails[1]["Tasks"].AsArray().Select(t => t["TaskName"].GetValue<string>()));
    }
}
