// Stand-in server: the mails the app asks for (EmailResultWebApi, MailDocumentWebApi, SendEmail), checked and printed
// on the console in place of being sent.
using System.Text;
using System.Text.Json;
using System.Text.Json.Nodes;
using System.Text.RegularExpressions;

namespace PowerSnap.StandInServer;

public static class MailEndpoints
{
    static readonly Regex Address = new(@"^[^@\s,;]+@[^@\s,;]+\.[^@\s,;]+$", RegexOptions.Compiled);

    public static void Map(RouteGroupBuilder api, ServerState state)
    {
        // A quote's inputs and outputs (InputData is {"InputObject":{...}} as a JSON string).
        api.MapPost("/EmailResultWebApi", (JsonObject request) =>
        {
            var mail = Input(request)?["InputObject"] as JsonObject;
            var refused = Check(mail, Req.Str(mail, "Email"), Req.Str(mail, "Subject"));
            if (refused != null)
            {
                return LowerCaseError(refused);
            }
            var text = Head(mail, Req.Str(mail?["UserData"], "EMail"), Req.Str(mail?["UserData"], "CC"));
            text.AppendLine($"  Calculator: {Req.Str(mail, "CalculatorName")}");
            foreach (var field in mail["Fields"]?.AsArray() ?? new JsonArray())
            {
                text.AppendLine($"  {Req.Str(field, "FieldName")?.Trim()}: {Req.Str(field, "Value")}");
            }
            var output = mail["OutputObject"];
            foreach (var row in output?["Body"]?["FeeGroup"]?.AsArray().SelectMany(g => g?["FieldRow"]?.AsArray() ?? new JsonArray()) ?? Enumerable.Empty<JsonNode>())
            {
                var fields = row?["Field"]?.AsArray() ?? new JsonArray();
                if (fields.Count > 0)
                {
                    text.AppendLine($"  = {Req.Str(fields[0], "DisplayName")}: {string.Join(" | ", fields.Select(f => Req.Str(f, "DisplayValue")))}");
                }
            }
            var error = Req.Str(output?["Message"]?["Error"], "ErrorDescription");
            if (error != null)
            {
                text.AppendLine($"  = {error}");
            }
            Console.Write(text);
            return Reply.Wrapped(new { Status = "Success" });
        });

        // The company's documents (InputData is the EmailInput JSON string).
        api.MapPost("/MailDocumentWebApi", (JsonObject request) =>
        {
            var mail = Input(request) as JsonObject;
            var documents = mail?["Documents"]?.AsArray() ?? new JsonArray();
            var refused = Check(mail, Req.Str(mail, "Email"), Req.Str(mail, "Subject")) ?? (documents.Count == 0 ? "Please select a document to share." : null);
            if (refused != null)
            {
                return LowerCaseError(refused);
            }
            var text = Head(mail, Req.Str(mail["UserData"], "EMail"), Req.Str(mail["UserData"], "CC"));
            foreach (var document in documents)
            {
                text.AppendLine($"  Document: {Req.Str(document, "Name")} ({Req.Str(document, "DocumentUrl") ?? Req.Str(document, "File")})");
            }
            Console.Write(text);
            return Reply.Wrapped(new { Status = "Success" });
        });

        // A file's documents or tasks (OperationName EmailDocumentUrl or EmailDocumentTask); the service reads plain JSON.
        api.MapPost("/SendEmail", (JsonObject request) =>
        {
            var mail = Input(request) as JsonObject;
            var refused = Check(mail, Req.Str(mail, "Email"), Req.Str(mail, "Subject"));
            if (refused != null)
            {
                return Reply.PlainError("ERR_010", refused);
            }
            var text = Head(mail, Req.Str(mail["UserData"], "EMail"), Req.Str(mail["UserData"], "CC"));
            if (!string.IsNullOrEmpty(Req.Str(mail, "PropertyAddress")))
            {
                text.AppendLine($"  Property: {Req.Str(mail, "PropertyAddress")}");
            }
            if (!string.IsNullOrEmpty(Req.Str(mail, "DocumentUrl")))
            {
                text.AppendLine($"  Link: {Req.Str(mail, "DocumentUrl")}");
            }
            foreach (var document in mail["Documents"]?.AsArray() ?? new JsonArray())
            {
                text.AppendLine($"  Document: {Req.Str(document, "Name")} ({Req.Str(document, "DocumentUrl")})");
            }
            foreach (var task in mail["Tasks"]?.AsArray() ?? new JsonArray())
            {
                text.AppendLine($"  Task: {Req.Str(task, "TaskName")} {Req.Str(task, "Status")} {Req.Str(task, "Date")}");
            }
            lock (state.Lock)
            {
                state.FileMails.Add(mail);
            }
            Console.Write(text);
            return Reply.Plain(new { Status = "true" });
        });
    }

    static JsonNode Input(JsonObject request)
    {
        try
        {
            return JsonNode.Parse(Req.Str(Req.Body(request), "InputData") ?? "null");
        }
        catch (JsonException)
        {
            return null;
        }
    }

    /// <summary>
    /// Null when the mail can go: it has a subject and every recipient (split at , or ;) is an email address.
    /// </summary>
    static string Check(JsonObject mail, string to, string subject)
    {
        if (mail == null)
        {
            return "The mail request could not be read.";
        }
        var recipients = (to ?? "").Split(',', ';').Select(r => r.Trim()).Where(r => r.Length > 0).ToList();
        if (recipients.Count == 0 || !recipients.All(Address.IsMatch))
        {
            return "Please enter valid email addresses.";
        }
        return string.IsNullOrWhiteSpace(subject) ? "Please enter a subject." : null;
    }

    static StringBuilder Head(JsonObject mail, string from, string cc)
    {
        var text = new StringBuilder();
        text.AppendLine($"Mail to {Req.Str(mail, "Email")}{(cc == "Y" ? $", cc {from}" : "")}");
        text.AppendLine($"  Subject: {Req.Str(mail, "Subject")}");
        text.AppendLine($"  Message: {Req.Str(mail, "Body")}");
        return text;
    }

    /// <summary>
    /// The mail services read the error as Message.Error.errorCode / errorDescription.
    /// </summary>
    static IResult LowerCaseError(string description) =>
        Reply.Json(JsonSerializer.Serialize(new { Message = new { Error = new { errorCode = "ERR_010", errorDescription = description } } }, Reply.Options));
}
