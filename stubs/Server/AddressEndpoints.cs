// Stand-in server: the address look-up (melissadataurl) over Data/addresses.json, and the token it takes (GetMelissaToken).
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
                .Select(a => new JsonObject { ["Address"] = a.DeepClone() })
                .ToList();
            return Reply.Json(new { Version = "1", ResultCode = found.Count > 0 ? "XS01" : "XS02", Results = found });
        });
    }
}
