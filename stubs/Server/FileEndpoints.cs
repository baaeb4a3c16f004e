// Stand-in server: title orders ("files") from Data/files.json with their documents, contacts, progress and messages
// (CombinedCoreOrderList, TeamsPendingInvites, CoreOrderDetails, UpdateLastViewedDateTime, GetTotalBadgeCountByUser,
// GetFileCardMessage, SaveMessage, UpdateMessageReadStatus) and the documents themselves. These services read plain JSON.
using System.Globalization;
using System.Text;
using System.Text.Json.Nodes;

namespace PowerSnap.StandInServer;

public static class FileEndpoints
{
    public static void Map(RouteGroupBuilder api, ServerState state)
    {
        // The agent's own files, with IsShared also those shared by accepted invites; filtered by status and by period (past months or a year).
        api.MapPost("/CombinedCoreOrderList", (JsonObject request, HttpRequest http) => SignedIn(state, http, () =>
        {
            var body = Req.Body(request);
            var cards = Cards(state, Req.Str(body, "MobileNumber"), body["IsShared"]?.GetValue<bool>() == true, Req.Str(body, "Status"), Req.Str(body, "DateFilter"));
            return cards.Count == 0 ? Reply.PlainError("ERR_001", "No files were found for your mobile number.") : Reply.Plain(cards);
        }));

        // Invites waiting for this agent come first (with what is shared with it); without any, the agent's own files.
        api.MapPost("/TeamsPendingInvites", (JsonObject request, HttpRequest http) => SignedIn(state, http, () =>
        {
            var body = Req.Body(request);
            var phone = Req.Str(body, "MobileNumber");
            var pending = TeamsEndpoints.PendingFor(state, phone);
            var isShared = body["IsShared"]?.GetValue<bool>() == true;
            if (pending.Count > 0 || isShared)
            {
                return Reply.Plain(new
                {
                    PendingInvites = pending.Select(i => new { InvitationId = i.Id, InvitingAgentName = i.InviterName, i.IsFullAccess }).ToList(),
                    InviteExists = (pending.Count > 0).ToString().ToLowerInvariant(),
                    FilesSharedInfo = TeamsEndpoints.SharedWith(state, phone)
                });
            }
            var cards = Cards(state, phone, false, Req.Str(body, "Status"), Req.Str(body, "DateFilter"));
            return cards.Count == 0 ? Reply.PlainError("ERR_001", "No files were found for your mobile number.") : Reply.Plain(cards);
        }));

        api.MapPost("/CoreOrderDetails", (JsonObject request, HttpRequest http) => SignedIn(state, http, () =>
        {
            var body = Req.Body(request);
            var phone = Req.Str(body, "MobileNumber");
            var (file, invite) = Accessible(state, phone, Req.Str(body, "OrderId"));
            if (file == null)
            {
                return Reply.PlainError("ERR_002", "This file is not available to you.");
            }
            lock (state.Lock)
            {
                var detail = file["FileDetail"].DeepClone().AsObject();
                var orderRef = Req.Str(file, "OrderRefNum");
                var viewed = Viewed(state, phone, orderRef, "Documents");
                var documents = detail["Documents"]?.AsArray() ?? new JsonArray();
                for (var n = 0; n < documents.Count; n++)
                {
                    documents[n]["DocumentURL"] = $"{Req.Origin(http)}/api/documents/{orderRef}/{n}";
                    documents[n]["IsNew"] = Time(Req.Str(documents[n], "UploadedDateTime")) > viewed;
                }
                detail["OrdStatus"] = Req.Str(file, "OrdStatus");
                detail["PropertyAddress"] = file["PropertyAddress"].DeepClone();
                detail["FileNumber"] = orderRef;
                detail["RequestorTypeValue"] = Req.Str(file, "RequestorType");
                detail["SharedBy"] = invite?.InviterName;
                detail["InvitationId"] = invite?.Id.ToString();
                var (documentCount, progressCount, messageCount) = Badges(state, phone, file);
                // Every contact group comes as a list, empty where the file has nobody in it, as the app reads them.
                var contacts = file["Contacts"]?.DeepClone().AsObject() ?? new JsonObject();
                var groups = new[] { ("ContactOnFile", new[] { "ClosingOfficer", "Processor", "MarketingRep", "ListingAgent", "SellingAgent" }), ("BuyerSeller", new[] { "Buyer", "Seller" }) };
                foreach (var (group, names) in groups)
                {
                    var members = (contacts[group] ??= new JsonObject()).AsObject();
                    foreach (var name in names)
                    {
                        members[name] ??= new JsonArray();
                    }
                }
                return Reply.Plain(new
                {
                    FileDetail = detail,
                    Contacts = contacts,
                    Tasks = file["Tasks"],
                    DocumentCount = documentCount.ToString(),
                    ProgressCount = progressCount.ToString(),
                    MessageCount = messageCount.ToString(),
                    FileDetailViewedTime = DateTime.Now.ToString("s", CultureInfo.InvariantCulture),
                    Messages = (file["Messages"]?.AsArray() ?? new JsonArray()).Select(Conversation).ToList()
                });
            }
        }));

        // Clears the badge of one tab of a file ("Documents", "Progress" or "Messages") for this agent.
        api.MapPost("/UpdateLastViewedDateTime", (JsonObject request) =>
        {
            var body = Req.Body(request);
            var (file, _) = Accessible(state, Req.Str(body, "MobileNumber"), Req.Str(body, "OrderRefId"));
            if (file == null)
            {
                return Reply.Plain(new { Status = "Failed" });
            }
            lock (state.Lock)
            {
                state.Viewed[ViewedKey(Req.Str(body, "MobileNumber"), Req.Str(file, "OrderRefNum"), Req.Str(body, "ViewedTab"))] = DateTime.Now;
            }
            return Reply.Plain(new { Status = "Success" });
        });

        api.MapPost("/GetTotalBadgeCountByUser", (JsonObject request) =>
        {
            var phone = Req.Str(Req.Body(request), "MobileNumber");
            var files = state.FilesOf(phone).Concat(Shares(state, phone).Select(s => s.File)).ToList();
            lock (state.Lock)
            {
                return Reply.Plain(new { TotalBadgeCount = files.Sum(f => Badges(state, phone, f) is var (d, p, m) ? d + p + m : 0) });
            }
        });

        // The thread with one contact of a file.
        api.MapPost("/GetFileCardMessage", (JsonObject request, HttpRequest http) => SignedIn(state, http, () =>
        {
            var body = Req.Body(request);
            var (file, _) = Accessible(state, Req.Str(body, "MobileNumber"), Req.Str(body, "OrderRefNum"));
            if (file == null)
            {
                return Reply.PlainError("ERR_002", "This file is not available to you.");
            }
            lock (state.Lock)
            {
                var thread = Thread(file, Req.Str(body, "RecipientEmail"))?["Thread"]?.AsArray() ?? new JsonArray();
                return Reply.Plain(thread.Select((m, n) => new
                {
                    MessageDetailId = n + 1,
                    MessageText = Req.Str(m, "MessageText"),
                    IsSent = m["IsSent"]?.GetValue<bool>() == true,
                    IsRead = m["IsRead"]?.GetValue<bool>() == true,
                    CreatedDateTime = Time(Req.Str(m, "CreatedDateTime"))
                }).ToList());
            }
        }));

        // Adds the agent's message to the thread with the contact (starting one if needed) and "sends" it on the console.
        api.MapPost("/SaveMessage", (JsonObject request, HttpRequest http) => SignedIn(state, http, () =>
        {
            var body = Req.Body(request);
            var text = Req.Str(body, "MessageText");
            var email = Req.Str(body, "RecipientEmail");
            var (file, _) = Accessible(state, Req.Str(body, "MobileNumber"), Req.Str(body, "OrderRefNum"));
            if (file == null || string.IsNullOrWhiteSpace(text) || string.IsNullOrWhiteSpace(email))
            {
                return Reply.PlainError("ERR_003", "The message could not be sent.");
            }
            lock (state.Lock)
            {
                var conversation = Thread(file, email);
                if (conversation == null)
                {
                    var names = (Req.Str(body, "ContactName") ?? email).Split(' ', 2);
                    conversation = new JsonObject
                    {
                        ["ConversationId"] = $"C-{Req.Str(file, "OrderRefNum")}-{(file["Messages"]?.AsArray().Count ?? 0) + 1}",
                        ["RecipientEmail"] = email,
                        ["RecipientName"] = Req.Str(body, "ContactName") ?? email,
                        ["FirstName"] = names[0],
                        ["SecondName"] = names.Length > 1 ? names[1] : names[0],
                        ["IsContactActive"] = true,
                        ["Thread"] = new JsonArray()
                    };
                    file["Messages"] ??= new JsonArray();
                    file["Messages"].AsArray().Add(conversation);
                }
                conversation["Thread"].AsArray().Add(new JsonObject
                {
                    ["MessageText"] = text, ["IsSent"] = true, ["IsRead"] = true, ["CreatedDateTime"] = DateTime.Now.ToString("s", CultureInfo.InvariantCulture)
                });
            }
            Console.WriteLine($"Message on {Req.Str(file, "OrderRefNum")} from {Req.Str(body, "AgentName")} to {email}: {text}");
            return Reply.Plain(new { Status = "Success" });
        }));

        api.MapPost("/UpdateMessageReadStatus", (JsonObject request) =>
        {
            var conversationId = Req.Str(Req.Body(request), "ConversationId");
            lock (state.Lock)
            {
                var conversation = state.Files.SelectMany(f => f["Messages"]?.AsArray() ?? new JsonArray())
                    .FirstOrDefault(c => Req.Str(c, "ConversationId") == conversationId);
                if (conversation == null)
                {
                    return Reply.PlainError("ERR_004", "The conversation was not found.");
                }
                foreach (var message in conversation["Thread"]?.AsArray() ?? new JsonArray())
                {
                    message["IsRead"] = true;
                }
            }
            return Reply.Json(new { Message = new { Body = new { Response = new[] { new { Status = "Success" } } } } });
        });

        // A company document (/documents/{code}) or a file's document (/documents/{orderRef}/{index}), as a one-page PDF.
        api.MapGet("/documents/{code}/{index?}", (string code, int? index) =>
        {
            var name = index == null
                ? state.Companies.SelectMany(c => c["DocList"]?.AsArray() ?? new JsonArray()).Where(d => Req.Str(d, "Code") == code).Select(d => Req.Str(d, "Name")).FirstOrDefault()
                : state.File(code)?["FileDetail"]?["Documents"]?.AsArray().ElementAtOrDefault(index.Value) is JsonNode doc ? $"{code} {Req.Str(doc, "DocumentName")}" : null;
            return name == null ? Results.NotFound() : Results.File(Pdf(name), "application/pdf", $"{name}.pdf");
        });
    }

    static IResult SignedIn(ServerState state, HttpRequest http, Func<IResult> handle) =>
        state.SignedIn(http) ? handle() : Results.Unauthorized();

    /// <summary>
    /// The file if the agent with this phone has it: its own, or shared by an accepted invite (returned too).
    /// </summary>
    static (JsonObject File, TeamInvite Invite) Accessible(ServerState state, string phone, string orderRef)
    {
        var file = state.File(orderRef);
        if (file == null || Req.Key(Req.Str(file, "AgentPhone")) == Req.Key(phone))
        {
            return (file, null);
        }
        var invite = Shares(state, phone).FirstOrDefault(s => s.File == file).Invite;
        return invite == null ? (null, null) : (file, invite);
    }

    static List<(JsonObject File, TeamInvite Invite)> Shares(ServerState state, string phone)
    {
        lock (state.Lock)
        {
            return state.Invites
                .Where(i => i.Status == "Accepted" && Req.Key(i.InviteePhone) == Req.Key(phone))
                .SelectMany(i => (i.IsFullAccess ? state.FilesOf(i.InviterPhone) : state.Files.Where(f => Req.Str(f, "OrderRefNum") == i.OrderRefNumber))
                    .Select(f => (f, i)))
                .DistinctBy(s => s.f)
                .ToList();
        }
    }

    static List<object> Cards(ServerState state, string phone, bool shared, string status, string period)
    {
        var files = state.FilesOf(phone).Select(f => (File: f, Invite: (TeamInvite)null)).Concat(shared ? Shares(state, phone) : new()).ToList();
        var number = int.TryParse(new string((period ?? "").Where(char.IsDigit).ToArray()), out var m) ? m : 0;
        var year = number > 999 ? number : 0;
        var months = number > 999 ? 0 : number;
        lock (state.Lock)
        {
            return files
                .Where(s => string.IsNullOrEmpty(status) || status == "All" || status.Split(',').Contains(Req.Str(s.File, "OrdStatus")))
                .Where(s => months == 0 || Time(Req.Str(s.File, "OrderDate")) >= DateTime.Now.AddMonths(-months))
                .Where(s => year == 0 || Time(Req.Str(s.File, "OrderDate")).Year == year)
                .Select(s =>
                {
                    var (documents, progress, messages) = Badges(state, phone, s.File);
                    return (object)new
                    {
                        OrderRefNum = Req.Str(s.File, "OrderRefNum"),
                        OrdStatus = Req.Str(s.File, "OrdStatus"),
                        PropertyAddress = s.File["PropertyAddress"],
                        RequestorType = Req.Str(s.File, "RequestorType"),
                        OrderDate = Req.Str(s.File, "OrderDate"),
                        DocumentCount = documents.ToString(),
                        ProgressCount = progress.ToString(),
                        MessageCount = messages.ToString(),
                        FileCardNotificationCount = documents + progress + messages,
                        NotificationCountVisible = documents + progress + messages > 0,
                        SharedBy = s.Invite?.InviterName,
                        PhoneNumber = Req.Str(s.File, "AgentPhone"),
                        IsPrimary = (s.Invite == null).ToString().ToLowerInvariant(),
                        InvitationId = s.Invite?.Id.ToString()
                    };
                })
                .ToList();
        }
    }

    /// <summary>
    /// New documents and progress since the agent last viewed those tabs, and unread messages from the file's contacts.
    /// </summary>
    static (int Documents, int Progress, int Messages) Badges(ServerState state, string phone, JsonObject file)
    {
        var orderRef = Req.Str(file, "OrderRefNum");
        var documents = file["FileDetail"]?["Documents"]?.AsArray().Count(d => Time(Req.Str(d, "UploadedDateTime")) > Viewed(state, phone, orderRef, "Documents")) ?? 0;
        var progress = file["Tasks"]?.AsArray().Count(t => Time(Req.Str(t, "Date")) > Viewed(state, phone, orderRef, "Progress")) ?? 0;
        var messages = file["Messages"]?.AsArray().SelectMany(c => c["Thread"]?.AsArray() ?? new JsonArray())
            .Count(x => x["IsSent"]?.GetValue<bool>() != true && x["IsRead"]?.GetValue<bool>() != true) ?? 0;
        return (documents, progress, messages);
    }

    static DateTime Viewed(ServerState state, string phone, string orderRef, string tab) =>
        state.Viewed.GetValueOrDefault(ViewedKey(phone, orderRef, tab), DateTime.MinValue);

    static string ViewedKey(string phone, string orderRef, string tab) => $"{Req.Key(phone)}|{orderRef}|{tab}";

    static JsonObject Thread(JsonObject file, string email) =>
        file["Messages"]?.AsArray().FirstOrDefault(c => string.Equals(Req.Str(c, "RecipientEmail"), email, StringComparison.OrdinalIgnoreCase)) as JsonObject;

    static object Conversation(JsonNode conversation)
    {
        var thread = conversation["Thread"]?.AsArray() ?? new JsonArray();
        var last = thread.LastOrDefault();
        return new
        {
            FirstName = Req.Str(conversation, "FirstName"),
            SecondName = Req.Str(conversation, "SecondName"),
            LastMessage = Req.Str(last, "MessageText"),
            ConversationId = Req.Str(conversation, "ConversationId"),
            RecipientEmail = Req.Str(conversation, "RecipientEmail"),
            RecipientName = Req.Str(conversation, "RecipientName"),
            IsRead = thread.All(x => x["IsSent"]?.GetValue<bool>() == true || x["IsRead"]?.GetValue<bool>() == true),
            IsContactActive = conversation["IsContactActive"]?.GetValue<bool>() != false,
            MessageDateTime = Time(Req.Str(last, "CreatedDateTime"))
        };
    }

    static DateTime Time(string text) =>
        DateTime.TryParse(text, CultureInfo.InvariantCulture, DateTimeStyles.None, out var time) ? time : DateTime.MinValue;

    /// <summary>
    /// A one-page PDF that shows the document's name.
    /// </summary>
    static byte[] Pdf(string title)
    {
        var text = title.Replace("\\", "").Replace("(", "").Replace(")", "");
        var stream = $"BT /F1 18 Tf 72 720 Td ({text}) Tj ET";
        var objects = new[]
        {
            "<< /Type /Catalog /Pages 2 0 R >>",
            "<< /Type /Pages /Kids [3 0 R] /Count 1 >>",
            "<< /Type /Page /Parent 2 0 R /MediaBox [0 0 612 792] /Contents 4 0 R /Resources << /Font << /F1 5 0 R >> >> >>",
            $"<< /Length {stream.Length} >>\nstream\n{stream}\nendstream",
            "<< /Type /Font /Subtype /Type1 /BaseFont /Helvetica >>"
        };
        var pdf = new StringBuilder("%PDF-1.4\n");
        var offsets = new List<int>();
        for (var n = 0; n < objects.Length; n++)
        {
            offsets.Add(Encoding.ASCII.GetByteCount(pdf.ToString()));
            pdf.Append($"{n + 1} 0 obj\n{objects[n]}\nendobj\n");
        }
        var xref = Encoding.ASCII.GetByteCount(pdf.ToString());
        pdf.Append($"xref\n0 {objects.Length + 1}\n0000000000 65535 f \n");
        offsets.ForEach(o => pdf.Append($"{o:D10} 00000 n \n"));
        pdf.Append($"trailer\n<< /Size {objects.Length + 1} /Root 1 0 R >>\nstartxref\n{xref}\n%%EOF\n");
        return Encoding.ASCII.GetBytes(pdf.ToString());
    }
}
