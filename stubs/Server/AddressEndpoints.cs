// Stand-in server: the address look-up (melissadataurl) over Data/addresses.json, the token it takes (GetMelissaToken),
// and the property tax of those addresses (GetPropertyTax).
using System.Text.Json.Nodes;

namespace PowerSnap.StandInServer;

public static class AddressEndpoints
{
    public static void Map(WebApplication app, RouteGroupBuilder api, ServerState state)
    {
        var addresses = ServerState.Seed("addresses.json").AsArray().Select(a => a.AsObject()).ToList();

        // The service reads this body as plain JSON.
        api.MapGet("/GetMelissaToken", () =>
        {
            var token = Guid.NewGuid().ToString("N");
            lock (state.Lock)
            {
                state.AddressTokens.Add(token);
            }
            return Reply.Plain(new { Token = token });
        });

        // ?format=json&id={token}&line1={text}[&state={code}]&maxrecords={n}: the addresses that hold every word of line1.
        app.MapGet("/melissa/address", (HttpRequest http) =>
        {
            var query = http.Query;
            bool known;
            lock (state.Lock)
            {
                known = state.AddressTokens.Contains(query["id"].ToString());
            }
            if (!known)
            {
                return Reply.Json(new { Version = "1", ResultCode = "GE05", ErrorString = "Invalid license key", Results = new JsonArray() });
            }
            var words = query["line1"].ToString().Split(' ', ',').Where(w => w.Length > 0).ToList();
            var stateCode = query["state"].ToString();
            var max = int.TryParse(query["maxrecords"], out var n) && n > 0 ? n : 10;
            var found = addresses
                .Where(a => stateCode.Length == 0 || string.Equals(Req.Str(a, "State"), stateCode, StringComparison.OrdinalIgnoreCase))
                .Where(a =>
                {
                    var text = $"{Req.Str(a, "AddressLine1")} {Req.Str(a, "City")} {Req.Str(a, "State")} {Req.Str(a, "PostalCode")}";
                    return words.Count > 0 && words.All(w => text.Contains(w, StringComparison.OrdinalIgnoreCase));
                })
                .Take(max)
                .Select(a =>
                {
                    var address = a.DeepClone().AsObject();
                    address.Remove("Tax");
                    return new JsonObject { ["Address"] = address };
                })
                .ToList();
            return Reply.Json(new { Version = "1", ResultCode = found.Count > 0 ? "XS01" : "XS02", Results = found });
        });

        // The service reads plain JSON, and an answer holding "ERR_001" as an error in Message.Body.
        api.MapPost("/GetPropertyTax", (JsonObject request) =>
        {
            var record = Req.Body(request)["Records"]?.AsArray().FirstOrDefault();
            var freeForm = Req.Str(record, "FreeForm") ?? string.Empty;
            var stateCode = Req.Str(record, "State");
            var address = addresses.FirstOrDefault(a =>
                freeForm.StartsWith(Req.Str(a, "AddressLine1"), StringComparison.OrdinalIgnoreCase)
                && (string.IsNullOrEmpty(stateCode) || string.Equals(Req.Str(a, "State"), stateCode, StringComparison.OrdinalIgnoreCase)));
            if (address?["Tax"] == null)
            {
                return Reply.Plain(new { ErrorCode = "ERR_001", ErrorDescription = "No tax record was found for this address." });
            }
            return Reply.Plain(new { Records = new[] { new { RecordID = Req.Str(record, "RecordID"), Tax = address["Tax"].DeepClone() } } });
        });
    }
}
