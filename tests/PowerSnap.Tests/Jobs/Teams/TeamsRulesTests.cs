using System.Net;
using System.Net.Sockets;
using Microsoft.AspNetCore.Builder;
using Microsoft.Extensions.DependencyInjection;
using Renvetor.ElneLia.Mobile.Core.Models;
using Renvetor.ElneLia.Mobile.Core.Services;
using Renvetor.ElneLia.Mobile.Core.Services.Request;
using Renvetor.ElneLia.Mobile.Models;
using RestClient = Renvetor.ELLETEC.RestClient.Services.RestClient;

namespace PowerSnap.Tests.Jobs.Teams;

/// <summary>
/// The rules the teams jobs rest on, through the app's own teams and code services against the server: who may be
/// invited, how an invite's status moves, and when an access code is taken.
/// </summary>
[Collection("POWERSNAP_SERVER")]
public class TeamsRulesTests : IAsyncLifetime
{
    private const string Inviter = "5552345678";
    private const string Invitee = "5559876543";

    private WebApplication _server;
    private TeamsServer _inviter;
    private TeamsService _teams;

    public async Task InitializeAsync()
    {
        var listener = new TcpListener(IPAddress.Loopback, 0);
        listener.Start();
        var origin = $"http://127.0.0.1:{((IPEndPoint)listener.LocalEndpoint).Port}";
        listener.Stop();
        _server = global::PowerSnap.StandInServer.StandInServer.Build(new[] { "--urls", origin });
        await _server.StartAsync();
        Environment.SetEnvironmentVariable("POWERSNAP_SERVER", origin);
        _teams = new TeamsService(AppSettingsLoader.Load(), new RestClient(), null);
        _inviter = new TeamsServer();
        await _inviter.SignUpAsync(Inviter, "Ann", "ann@example.com");
    }

    public async Task DisposeAsync()
    {
        _inviter.Dispose();
        Environment.SetEnvironmentVariable("POWERSNAP_SERVER", null);
        await _server.StopAsync();
        await _server.DisposeAsync();
    }

    /// <summary>
    /// The server checks each teammate before the app adds it: the inviter's own number written another way than the
    /// profile's (which the app's own check compares) is refused, as is a file the teammate already has an invite for;
    /// another file for the same teammate is allowed.
    /// </summary>
    [Theory]
    [InlineData("555.234.5678", "LKT-24017", "You can't invite yourself as a teammate.")]
    [InlineData(Invitee, "LKT-24001", "This teammate already has an invite for these files.")]
    [InlineData(Invitee, "LKT-24017", null)]
    public async Task A_teammate_is_refused_for_the_inviters_own_number_or_a_file_already_shared(string phone, string file, string refusal)
    {
        var sent = await _teams.TeamAgentInvite(new TeamsInviteRequest
        {
            TeamAgents = new List<Teammate> { new Teammate { Name = "Bea", Email = "bea@example.com", MobileNumber = Invitee } },
            PropertyInfo = new List<TeamsProperties> { new TeamsProperties { OrderRefNumber = "LKT-24001" } }
        }, "xhdpi", "Android", User(_inviter, Inviter), _inviter.Token, "Renvetor");
        Assert.Equal("Success", sent.Data.Item1.Status);

        var checkedInvite = await _teams.TeamsValidateAgentAccess(new TeamsValidateAgentAccessRequest
        {
            TeamAgents = new Teammate { Name = "Bea", Email = "bea@example.com", MobileNumber = phone },
            PropertyInfo = new List<TeamsProperties> { new TeamsProperties { OrderRefNumber = file } }
        }, "xhdpi", "Android", User(_inviter, Inviter), _inviter.Token, "Renvetor");

        Assert.Equal(refusal == null, checkedInvite.Data.Item1.IsValidInvite);
        Assert.Equal(refusal ?? string.Empty, checkedInvite.Data.Item1.ResponseMessage);
    }

    /// <summary>
    /// An invite is resent up to the limit, after which the server refuses and the card no longer offers it; once the
    /// inviter revokes it, the invitee can neither decline it nor take it with the access code sent for it.
    /// </summary>
    [Fact]
    public async Task An_invite_is_resent_up_to_the_limit_and_once_revoked_takes_no_answer_nor_access_code()
    {
        var inviter = User(_inviter, Inviter);
        await _teams.TeamAgentInvite(new TeamsInviteRequest
        {
            IsFullAccess = true,
            TeamAgents = new List<Teammate> { new Teammate { Name = "Bea", Email = "bea@example.com", MobileNumber = Invitee } }
        }, "xhdpi", "Android", inviter, _inviter.Token, "Renvetor");
        var invitationId = "501";
        var resent = new List<string>();
        for (var i = 0; i < 4; i++)
        {
            var answer = await _teams.TeamAgentReInvite(new TeamsInviteRequest { IsFullAccess = true, ReInviteInfo = new ReInviteInfo { InvitationId = invitationId } },
                "xhdpi", "Android", inviter, _inviter.Token, "Renvetor");
            resent.Add(answer.Data.Item1.Status);
        }
        Assert.Equal(new[] { "Success", "Success", "Success", "Failure" }, resent);
        var card = (await _teams.TeamsDashboardInfo(new TeamsDashboardInfoRequest(), "xhdpi", "Android", inviter, _inviter.Token, "Renvetor")).Data.Item1;
        Assert.Equal((3, false, "3"), (card.FullAccessData[0].ReSendCount, card.FullAccessData[0].ShowResendInvite, card.ReSendInviteLimit));

        using var teammate = new TeamsServer();
        await teammate.SignUpAsync(Invitee, "Bea", "bea@example.com");
        var invitee = User(teammate, Invitee);
        var codes = new OtpService(AppSettingsLoader.Load(), new RestClient(), null);
        await codes.TeamsSendOtp(invitationId, false, teammate.Token, "Renvetor", "xhdpi", "Android", invitee);
        var revoked = await _teams.TeamsInvitorAction(null, new Dictionary<string, object>
        {
            ["TenantType"] = "Renvetor", ["DeviceType"] = "Android", ["DeviceDensity"] = "xhdpi", ["InvitationId"] = invitationId, ["FullAccess"] = true,
            ["FileId"] = 0, ["InviteeAgentMobileNumber"] = "(555) 987-6543", ["Propertyaddress"] = null, ["AccessToken"] = _inviter.Token
        }, null, null, false, "Revoked", inviter);
        Assert.True(revoked.Data.Item1.DoRevoke);

        var declined = await _teams.TeamsInviteeAction(invitationId, "Declined", teammate.Token, "Renvetor", "xhdpi", "Android", invitee);
        var verified = await codes.TeamsVerifyOtp(global::PowerSnap.StandInServer.StandInServer.LastCode(Invitee), invitationId, teammate.Token, "Renvetor", "xhdpi", "Android", invitee);
        Assert.Equal("This invite is no longer pending.", declined.Data.Item2.ErrorDescription);
        Assert.Equal("This invite is no longer pending.", verified.Data.Item2.ErrorDescription);
        Assert.Equal("Revoked", Assert.Single(_server.Services.GetRequiredService<global::PowerSnap.StandInServer.ServerState>().Invites).Status);
    }

    private static User User(TeamsServer signedIn, string phone) =>
        new User { UserId = signedIn.UserId, UserCode = "PS" + signedIn.UserId, CompanyCode = "LKT", Phone = phone };
}
