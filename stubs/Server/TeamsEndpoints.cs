// Stand-in server: teams (TeamsValidateAccess, TeamAgentInvite, TeamAgentReInvite, TeamsDashboardInfo, TeamsInvitorAction,
// TeamsInviteeAction, TeamsSendOtp, TeamsVerifyOtp). Invites are kept per inviter and invitee; these services read plain
// JSON and take any answer holding "Error" for a refusal, and 401 for a sign-in that has run out.
using System.Globalization;
using System.Text.Json.Nodes;

namespace PowerSnap.StandInServer;

public static class TeamsEndpoints
{
    const int ReSendInviteLimit = 3;
    static readonly TimeSpan InviteLifetime = TimeSpan.FromDays(7);
    static readonly (string Status, string Color)[] Statuses =
    {
        ("Pending", "#F5A623"), ("Accepted", "#5FAF24"), ("Declined", "#D0021B"), ("Revoked", "#9B9B9B"), ("Expired", "#4A4A4A")
    };

    public static void Map(RouteGroupBuilder api, ServerState state)
    {
        api.MapPost("/TeamsValidateAccess", (JsonObject request, HttpRequest http) => SignedIn(state, http, () =>
        {
            var body = Req.Body(request);
            var inviter = state.User(Req.Str(Req.Header(request), "UserId"));
            var refused = Refusal(state, inviter, body["TeamAgents"], body["IsFullAccess"]?.GetValue<bool>() == true, OrderRefs(body));
            return Reply.Plain(new { IsValidInvite = refused == null ? "true" : "false", ResponseMessage = refused ?? "" });
        }));

        // One invite per teammate, and for file-level access one per teammate and file; each is "sent" on the console.
        api.MapPost("/TeamAgentInvite", (JsonObject request, HttpRequest http) => SignedIn(state, http, () =>
        {
            var body = Req.Body(request);
            var inviter = state.User(Req.Str(Req.Header(request), "UserId"));
            var fullAccess = body["IsFullAccess"]?.GetValue<bool>() == true;
            var properties = body["PropertyInfo"]?.AsArray().Where(p => p != null).ToList() ?? new List<JsonNode>();
            var sent = 0;
            string refused = null;
            foreach (var teammate in body["TeamAgents"]?.AsArray() ?? new JsonArray())
            {
                refused = Refusal(state, inviter, teammate, fullAccess, properties.Select(p => Req.Str(p, "OrderRefNumber")).ToList());
                if (refused != null)
                {
                    continue;
                }
                foreach (var property in fullAccess ? new List<JsonNode> { null } : properties)
                {
                    var invite = new TeamInvite
                    {
                        Id = state.NextInviteId(),
                        InviterUserId = Req.Str(inviter, "UserId"),
                        InviterName = $"{Req.Str(inviter, "FirstName")} {Req.Str(inviter, "LastName")}".Trim(),
                        InviterPhone = Req.Str(inviter, "Phone"),
                        InviteeName = Req.Str(teammate, "Name"),
                        InviteeEmail = Req.Str(teammate, "Email"),
                        InviteePhone = Req.Str(teammate, "MobileNumber"),
                        IsFullAccess = fullAccess,
                        OrderRefNumber = Req.Str(property, "OrderRefNumber"),
                        PropertyAddress = Req.Str(property, "PropertyAddress"),
                        PropertyCityStateZip = Req.Str(property, "PropertyCityStateZip"),
                        FileId = state.FileId(Req.Str(property, "OrderRefNumber"))
                    };
                    lock (state.Lock)
                    {
                        state.Invites.Add(invite);
                    }
                    Announce("Invite", invite);
                    sent++;
                }
            }
            return sent > 0 ? Reply.Plain(new { Status = "Success" }) : Reply.PlainError("ERR_020", refused ?? "Please add a teammate to invite.");
        }));

        api.MapPost("/TeamAgentReInvite", (JsonObject request, HttpRequest http) => SignedIn(state, http, () =>
        {
            var info = Req.Body(request)["ReInviteInfo"];
            var invite = Invite(state, Req.Str(info, "InvitationId"), Req.Str(Req.Header(request), "UserId"), true);
            if (invite == null || invite.Status is not ("Pending" or "Expired") || invite.ReSendCount >= ReSendInviteLimit)
            {
                return Reply.Plain(new { Status = "Failure" });
            }
            invite.ReSendCount++;
            invite.Status = "Pending";
            invite.InvitedAt = DateTime.UtcNow;
            Announce("Invite resent", invite);
            return Reply.Plain(new { Status = "Success" });
        }));

        api.MapPost("/TeamsDashboardInfo", (JsonObject request, HttpRequest http) => SignedIn(state, http, () =>
        {
            var userId = Req.Str(Req.Body(request), "UserId") ?? Req.Str(Req.Header(request), "UserId");
            List<TeamInvite> sent;
            lock (state.Lock)
            {
                sent = state.Invites.Where(i => i.InviterUserId == userId).ToList();
            }
            sent.ForEach(Expire);
            return Reply.Plain(new
            {
                FullAccessData = sent.Where(i => i.IsFullAccess).Select(Card).ToList(),
                FileLevelData = sent.Where(i => !i.IsFullAccess).Select(Card).ToList(),
                FilterStatus = Statuses.Select((s, n) => new { InviteStatusRefId = n + 1, InviteStatus = s.Status, IsActive = true, CircleColor = s.Color }).ToList(),
                ReSendInviteLimit = ReSendInviteLimit.ToString()
            });
        }));

        // The inviter revokes an invite or edits the teammate (a changed email or phone on a pending invite sends it again).
        api.MapPost("/TeamsInvitorAction", (JsonObject request, HttpRequest http) => SignedIn(state, http, () =>
        {
            var body = Req.Body(request);
            var invite = Invite(state, Req.Str(body, "InvitationId"), Req.Str(body, "UserId"), true);
            if (invite == null)
            {
                return Reply.Plain(new { Status = "Failure", DoRevoke = "false", ValidationMessage = "The invite was not found." });
            }
            if (Req.Str(body, "Action") == "Revoked")
            {
                invite.Status = "Revoked";
                Console.WriteLine($"Invite {invite.Id} to {invite.InviteeName} revoked");
                return Reply.Plain(new { Status = "Success", DoRevoke = "true" });
            }
            invite.InviteeName = Req.Str(body, "InviteeAgentName") ?? invite.InviteeName;
            invite.InviteeEmail = Req.Str(body, "InviteeAgentEmail") ?? invite.InviteeEmail;
            invite.InviteePhone = Req.Str(body, "InviteeAgentMobileNumber") ?? invite.InviteePhone;
            if (body["IsEmailorPhoneChanged"]?.GetValue<bool>() == true && invite.Status == "Pending")
            {
                Announce("Invite resent", invite);
            }
            return Reply.Plain(new { Status = "Success", DoRevoke = "false" });
        }));

        // The invitee asks to be reminded tomorrow ("Postponed") or declines ("Declined").
        api.MapPost("/TeamsInviteeAction", (JsonObject request, HttpRequest http) => SignedIn(state, http, () =>
        {
            var body = Req.Body(request);
            var invite = Invite(state, Req.Str(body, "InvitationId"), Req.Str(body, "UserId"), false);
            if (invite == null || invite.Status != "Pending")
            {
                return Reply.PlainError("ERR_021", "This invite is no longer pending.");
            }
            if (Req.Str(body, "Action") == "Declined")
            {
                invite.Status = "Declined";
            }
            else
            {
                invite.PostponedUntil = DateTime.UtcNow.AddDays(1);
            }
            return Reply.Plain(new { Status = "Success", DoRevoke = "false" });
        }));

        // The access code goes to the invitee's phone; ModalViewed says the invite was shown.
        api.MapPost("/TeamsSendOtp", (JsonObject request, HttpRequest http) => SignedIn(state, http, () =>
        {
            var body = Req.Body(request);
            var phone = Req.Str(body["TeamsOtpInfo"], "MobileNumber");
            if (Req.Key(phone).Length < 10)
            {
                return Reply.PlainError("ERR_003", "Problem in sending one time password. Please confirm your mobile phone number and try again.");
            }
            state.Codes.Issue("OTP", phone);
            return Reply.Plain(new { Status = true });
        }));

        api.MapPost("/TeamsVerifyOtp", (JsonObject request, HttpRequest http) => SignedIn(state, http, () =>
        {
            var body = Req.Body(request);
            var otpInfo = body["TeamsOtpInfo"];
            var userId = Req.Str(body["ModalViewed"], "UserId") ?? Req.Str(Req.Header(request), "UserId");
            var invite = Invite(state, Req.Str(body["ModalViewed"], "InvitationId"), userId, false);
            if (invite == null || invite.Status != "Pending")
            {
                return Reply.PlainError("ERR_021", "This invite is no longer pending.");
            }
            var refused = state.Codes.Check(Req.Str(otpInfo, "MobileNumber"), Req.Str(otpInfo, "Otp"));
            if (refused != null)
            {
                return Reply.PlainError("ERR_004", refused);
            }
            invite.Status = "Accepted";
            return Reply.Plain(new { Status = "Success", FilesSharedInfo = SharedWith(state, Req.Str(state.User(userId), "Phone")) });
        }));
    }

    /// <summary>
    /// What the inviter's files shared with this phone are: per inviter, the order numbers (all of the inviter's for full access).
    /// </summary>
    public static List<object> SharedWith(ServerState state, string phone)
    {
        lock (state.Lock)
        {
            return state.Invites
                .Where(i => i.Status == "Accepted" && Req.Key(i.InviteePhone) == Req.Key(phone))
                .GroupBy(i => i.InviterPhone)
                .Select(g => (object)new
                {
                    FileSharedAgentMobile = g.Key,
                    FileList = string.Join(",", g.Any(i => i.IsFullAccess)
                        ? state.FilesOf(g.Key).Select(f => Req.Str(f, "OrderRefNum"))
                        : g.Select(i => i.OrderRefNumber)),
                    FileSharedAgentName = g.First().InviterName
                })
                .ToList();
        }
    }

    /// <summary>
    /// The invites still waiting for this phone's answer (not postponed to a later day).
    /// </summary>
    public static List<TeamInvite> PendingFor(ServerState state, string phone)
    {
        lock (state.Lock)
        {
            var pending = state.Invites.Where(i => Req.Key(i.InviteePhone) == Req.Key(phone)).ToList();
            pending.ForEach(Expire);
            return pending.Where(i => i.Status == "Pending" && (i.PostponedUntil == null || i.PostponedUntil < DateTime.UtcNow)).ToList();
        }
    }

    static IResult SignedIn(ServerState state, HttpRequest http, Func<IResult> handle) =>
        state.SignedIn(http) ? handle() : Results.Unauthorized();

    static string Refusal(ServerState state, JsonObject inviter, JsonNode teammate, bool fullAccess, List<string> orderRefs)
    {
        var phone = Req.Key(Req.Str(teammate, "MobileNumber"));
        if (inviter == null)
        {
            return "Please sign in again.";
        }
        if (phone.Length < 10)
        {
            return "Please enter a valid mobile number for your teammate.";
        }
        if (phone == Req.Key(Req.Str(inviter, "Phone")))
        {
            return "You can't invite yourself as a teammate.";
        }
        lock (state.Lock)
        {
            // The same teammate is the same phone and email: an edit of an invite's email or phone (which the app
            // validates without the invite's id) is another teammate, not the same one invited twice.
            var open = state.Invites.Where(i => i.InviterUserId == Req.Str(inviter, "UserId") && Req.Key(i.InviteePhone) == phone
                && string.Equals(i.InviteeEmail, Req.Str(teammate, "Email"), StringComparison.OrdinalIgnoreCase)
                && i.Status is "Pending" or "Accepted").ToList();
            if (open.Any(i => i.IsFullAccess) || (fullAccess ? false : open.Any(i => orderRefs.Contains(i.OrderRefNumber))))
            {
                return "This teammate already has an invite for these files.";
            }
        }
        return null;
    }

    static List<string> OrderRefs(JsonObject body) =>
        body["PropertyInfo"]?.AsArray().Select(p => Req.Str(p, "OrderRefNumber")).ToList() ?? new List<string>();

    /// <summary>
    /// The invite with this id that the user sent (inviter) or received (invitee, by the user's phone).
    /// </summary>
    static TeamInvite Invite(ServerState state, string invitationId, string userId, bool asInviter)
    {
        lock (state.Lock)
        {
            var phone = Req.Key(Req.Str(state.User(userId), "Phone"));
            var invite = state.Invites.FirstOrDefault(i => i.Id.ToString() == invitationId
                && (asInviter ? i.InviterUserId == userId : Req.Key(i.InviteePhone) == phone));
            if (invite != null)
            {
                Expire(invite);
            }
            return invite;
        }
    }

    static void Expire(TeamInvite invite)
    {
        if (invite.Status == "Pending" && invite.InvitedAt + InviteLifetime < DateTime.UtcNow)
        {
            invite.Status = "Expired";
        }
    }

    static void Announce(string what, TeamInvite invite) =>
        Console.WriteLine($"{what} from {invite.InviterName} to {invite.InviteeName} <{invite.InviteeEmail}> {invite.InviteePhone}: "
            + (invite.IsFullAccess ? "full access" : $"file {invite.OrderRefNumber} {invite.PropertyAddress}"));

    static object Card(TeamInvite invite)
    {
        var status = Array.FindIndex(Statuses, s => s.Status == invite.Status);
        var open = invite.Status is "Pending" or "Accepted";
        return new
        {
            InvitationId = invite.Id,
            invite.FileId,
            InviteStatus = invite.Status,
            OrderRefNum = invite.OrderRefNumber,
            InvitedPropertyAddress = invite.PropertyAddress,
            InvitedPropertyCityStateZip = invite.PropertyCityStateZip,
            InvitedAgentName = invite.InviteeName,
            InvitedAgentEmail = invite.InviteeEmail,
            InvitedAgentMobileNumber = invite.InviteePhone,
            InviteStatusRefId = status + 1,
            InvitedDate = invite.InvitedAt.ToLocalTime().ToString("MM/dd/yyyy", CultureInfo.InvariantCulture),
            InvitedDateTime = invite.InvitedAt.ToLocalTime(),
            CircleColor = Statuses[status].Color,
            ShowResendInvite = (invite.Status is "Pending" or "Expired" && invite.ReSendCount < ReSendInviteLimit).ToString().ToLowerInvariant(),
            ShowEdit = open.ToString().ToLowerInvariant(),
            ShowRevoke = open.ToString().ToLowerInvariant(),
            ShowCard = "true",
            invite.ReSendCount
        };
    }
}
