using System.Collections;
using System.Reflection;
using System.Text.Json.Nodes;
using System.Windows.Input;
using PowerSnap.Host;

namespace PowerSnap.Tests.Jobs.Teams;

/// <summary>
/// J18-J20: an agent invites a teammate, manages the invites sent, and the teammate answers an invite; each on the app
/// as MauiProgram joins it, from the first screen.
/// </summary>
[Collection("POWERSNAP_SERVER")]
public class TeamsJobTests
{
    private const string Inviter = "5552345678";
    private const string Invitee = "5559876543";
    private const string CloseGlyph = "\uf00d";

    [Fact]
    public async Task Invite_a_teammate_to_a_file_picked_from_a_filtered_list_with_a_phone_contact()
    {
        await using var s = await JobSession.StartAsync();
        SignIn(s, Inviter);
        OpenTeams(s);
        Choose(s, "CustomHeaderList", "HeaderItemTappedCommand", "FILE LEVEL");
        Assert.Equal("AddTeamMatePage", Expect(s, "tap AddTeamMateButtonTappedCommand"));
        // The access is one choice: picking one clears the other.
        Assert.Contains("radio button: [File level: the files chosen below] unchecked", s.Do("tap Full access: every file") + s.Do("page"));
        Assert.Contains("radio button: [Full access: every file] unchecked", s.Do("tap File level: the files chosen below") + s.Do("page"));
        s.Do("tap FilterTappedCommand");
        s.Do("tap FilterFilesTappedCommand Closed");
        s.Do($"tap {CloseGlyph}");
        Assert.Contains("LKT-24017", s.Do("page"));
        Choose(s, "CollectionList", "FileCardTappedCommand", "LKT-24017");
        s.Do("tap NextButtonTappedCommand");

        // Inviting yourself is refused.
        CreateTeammate(s, "Myself", "me@example.com", Inviter);
        Assert.Contains("Self invitations not allowed", s.Do("page"));
        s.Do("tap Ok");
        s.Do("tap DiscardButtonTappedCommand");

        s.Do("tap AddContactIconTappedCommand");
        Choose(s, "FilteredEmailList", "ContactSelectedCommand", "Alice Moreno");
        s.Do("tap ADD");
        s.Do("tap SaveButtonTappedCommand");

        // A contact with two numbers and two emails is added once one of each is chosen.
        Tap(s, "AddContactIconTappedCommand");
        Choose(s, "FilteredEmailList", "ContactSelectedCommand", "David Okafor");
        s.Do("tap ADD");
        s.Do("choose Email d.okafor@work.example.com");
        s.Do("choose Mobile number (737) 555-0199");
        Tap(s, "SaveButtonTappedCommand");
        Tap(s, "NextButtonTappedCommand");
        Assert.Contains("text: 88 Oak Park Ave", s.Do("page"));
        Tap(s, "NextButtonTappedCommand");
        Assert.Contains("Invite(s) Sent!", s.Do("page"));
        Assert.Contains(s.Server.Invites, i => (i.InviteeEmail, i.InviteePhone, i.OrderRefNumber) == ("d.okafor@work.example.com", "(737) 555-0199", "LKT-24017"));
        s.Do("tap Close");

        var teams = s.Do("page");
        Assert.Equal("TeamsScreen", s.PageName());
        Assert.Matches("TeamsFileLevelFilteredList = \\[2\\] FileLevelInfo \\{[^}]*InviteStatus=Pending, OrderRefNum=LKT-24017[^}]*InvitedAgentName=Alice Moreno", teams);
    }

    [Fact]
    public async Task Manage_sent_invites_filter_refresh_resend_edit_and_revoke()
    {
        await using var s = await JobSession.StartAsync();
        SignIn(s, Inviter);
        OpenTeams(s);
        Assert.Equal("AddTeamMatePage", Expect(s, "tap AddTeamMateButtonTappedCommand"));
        s.Do("tap NextButtonTappedCommand");
        CreateTeammate(s, "Bob Tester", "bob@example.com", Invitee);
        Tap(s, "NextButtonTappedCommand");
        Tap(s, "NextButtonTappedCommand");
        s.Do("tap Close");

        // Filter by status: without Pending the invite is hidden; the refresh reads the invites again.
        s.Do("tap FilterTappedCommand");
        s.Do("tap FilterStatusTappedCommand Pending");
        s.Do($"tap {CloseGlyph}");
        Assert.Contains("TeamsFullAccessFilteredList = [0]", s.Do("page"));
        s.Do("tap FilterTappedCommand");
        s.Do("tap FilterStatusTappedCommand Pending");
        s.Do($"tap {CloseGlyph}");
        s.Do("tap RefreshCollectionCommand");
        Assert.Contains("InvitedAgentName=Bob Tester", s.Do("page"));

        Choose(s, "TeamsFullAccessFilteredList", "InviteCardPowerButtonTappedCommand", "Bob Tester");
        Choose(s, "SelectionDataList", "SelectionCommand", "Resend Invite");
        s.Do("tap Resend");
        Assert.Contains("The invite has been sent again.", s.Do("page"));
        s.Do("tap Close");

        Choose(s, "TeamsFullAccessFilteredList", "InviteCardPowerButtonTappedCommand", "Bob Tester");
        Choose(s, "SelectionDataList", "SelectionCommand", "Edit Contact");
        Assert.Equal("TeamsEditContactView", s.PageName());
        s.Do("set EditContactNameText Robert Tester");
        s.Do("set EditContactEmailText robert@example.com");
        s.Do("tap Save");
        Assert.Contains("InvitedAgentName=Robert Tester", s.Do("page"));
        Assert.Equal("robert@example.com", Assert.Single(s.Server.Invites).InviteeEmail);

        // The same teammate (phone and email) invited again is refused.
        Assert.Equal("AddTeamMatePage", Expect(s, "tap AddTeamMateButtonTappedCommand"));
        s.Do("tap NextButtonTappedCommand");
        CreateTeammate(s, "Robert Tester", "robert@example.com", Invitee);
        Assert.Contains("This teammate already has an invite for these files.", s.Do("page"));
        s.Do("tap Ok");
        Tap(s, "Back");
        Tap(s, "Back");
        Assert.Equal("TeamsScreen", s.PageName());

        Choose(s, "TeamsFullAccessFilteredList", "InviteCardPowerButtonTappedCommand", "Robert Tester");
        Choose(s, "SelectionDataList", "SelectionCommand", "Revoke Access");
        s.Do("tap Revoke");
        s.Do("tap Close");
        Assert.Matches("TeamsFullAccessFilteredList = \\[1\\] FullAccessInfo \\{[^}]*InviteStatus=Revoked[^}]*InvitedAgentName=Robert Tester", s.Do("page"));
        var stored = Assert.Single(s.Server.Invites);
        Assert.Equal(("Revoked", "Robert Tester", 1), (stored.Status, stored.InviteeName, stored.ReSendCount));
    }

    [Fact]
    public async Task Answer_an_invite_with_the_access_code_and_see_the_shared_files()
    {
        await using var s = await JobSession.StartAsync();
        using var inviter = await InviteAsync(s);
        SignIn(s, Invitee);
        Assert.Equal("VerifyTeamsAccessView", s.PageName());
        Assert.Contains("Ann Tester has shared Full Access", s.Do("page"));

        s.Do("tap TeamsVerifyCodeTappedCommand 000000");
        Assert.Contains("is not valid", s.Do("page"));
        s.Do($"tap TeamsVerifyCodeTappedCommand {s.Code(Invitee)}");

        Assert.Equal("DashBoardPage", s.PageName());
        Assert.Contains($"FilesSharedInfo {{ FileSharedAgentMobile={Inviter}, FileList=LKT-24001,LKT-24017", s.Do("page"));
        Assert.Equal("Accepted", await StatusAsync(inviter));
    }

    /// <summary>The invitee's other answers: asked tomorrow the invite stays pending and isn't offered again today; declined it ends.</summary>
    [Theory]
    [InlineData("TeamsAskTomorrowTappedCommand", "Pending")]
    [InlineData("TeamsDeclineInviteTappedCommand", "Declined")]
    public async Task Postponing_or_declining_an_invite_changes_its_status(string button, string status)
    {
        await using var s = await JobSession.StartAsync();
        using var inviter = await InviteAsync(s);
        SignIn(s, Invitee);
        s.Do($"tap {button}");
        if (button == "TeamsDeclineInviteTappedCommand")
        {
            s.Do("tap Yes");
        }

        Assert.Equal("DashBoardPage", s.PageName());
        Assert.Equal(status, await StatusAsync(inviter));
        var again = await inviter.PostAsync("TeamsPendingInvites", new JsonObject { ["MobileNumber"] = Invitee });
        Assert.DoesNotContain("InvitationId", again.ToJsonString());
    }

    /// <summary>The first user, with the seeded files, invites the second to all files through the server as the app does.</summary>
    private static async Task<TeamsServer> InviteAsync(JobSession s)
    {
        var inviter = new TeamsServer();
        await inviter.SignUpAsync(Inviter, "Ann", "ann@example.com");
        await inviter.PostAsync("TeamAgentInvite", new JsonObject
        {
            ["IsFullAccess"] = true,
            ["TeamAgents"] = new JsonArray(new JsonObject { ["Name"] = "Bea Tester", ["Email"] = "bea@example.com", ["MobileNumber"] = Invitee })
        });
        return inviter;
    }

    private static async Task<string> StatusAsync(TeamsServer inviter)
    {
        var sent = await inviter.PostAsync("TeamsDashboardInfo", new JsonObject());
        return sent["Message"]["Body"]["FullAccessData"][0]["InviteStatus"].GetValue<string>();
    }

    /// <summary>A new user signs up and signs in to the Files (the Files tab, then the sign-in it asks for).</summary>
    private static void SignIn(JobSession s, string phone)
    {
        s.SignUp(phone);
        s.Do("tap RightButtonClickCommand");
        Assert.Equal("LoginConfirmationPage", s.PageName());
        s.Do("tap ConfirmButtonClickCommand");
        Assert.Contains(s.PageName(), new[] { "DashBoardPage", "VerifyTeamsAccessView" });
    }

    private static void OpenTeams(JobSession s)
    {
        s.Do("tap DashBoardMoreTappedCommand");
        Choose(s, "SelectionDataList", "SelectionCommand", "Teams");
        // The first leave of the dashboard signed in shows the More menu's tip over the page reached.
        Assert.Equal("MoreMenuToolTipView", s.PageName());
        s.Do("tap Got it!");
        Assert.Equal("TeamsScreen", s.PageName());
    }

    /// <summary>Types a new teammate's name, email and number on the add-teammate page and saves the card.</summary>
    private static void CreateTeammate(JobSession s, string name, string email, string phone)
    {
        s.Do("tap CreateTeamMateTappedCommand");
        s.Do($"set ContactCardName {name}");
        s.Do($"set ContactCardEmail {email}");
        s.Do($"set ContactCardContactNumber {phone}");
        s.Do("tap SaveButtonTappedCommand");
    }

    private static string Expect(JobSession s, string line)
    {
        s.Do(line);
        return s.PageName();
    }

    /// <summary>A command that was run less than a second ago ignores a second tap: wait as a user would.</summary>
    private static void Tap(JobSession s, string command)
    {
        Thread.Sleep(1100);
        s.Do($"tap {command}");
    }

    /// <summary>
    /// Taps the row of a list on screen that shows the text: runs the row's command with the row's item, as its binding does.
    /// </summary>
    private static void Choose(JobSession s, string list, string command, string text)
    {
        var shown = s.Do("page");
        Phone.Run(() =>
        {
            var model = JobSession.ShownPage().BindingContext;
            var items = ((IEnumerable)model.GetType().GetProperty(list).GetValue(model)).Cast<object>();
            var item = items.FirstOrDefault(i => i.GetType().GetProperties(BindingFlags.Instance | BindingFlags.Public)
                .Any(p => p.PropertyType == typeof(string) && p.GetIndexParameters().Length == 0 && (string)p.GetValue(i) == text))
                ?? throw new InvalidOperationException($"no row shows {text}:\n{shown}");
            ((ICommand)model.GetType().GetProperty(command).GetValue(model)).Execute(item);
        });
        s.Do("page");
    }
}
