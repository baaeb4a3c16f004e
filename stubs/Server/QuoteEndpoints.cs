// Stand-in server: saved quotes per user and company (the Quote resource: POST save, GET list and details, DELETE).
using System.Text.Json.Nodes;

namespace PowerSnap.StandInServer;

public static class QuoteEndpoints
{
    const int MaxLimitCount = 50;
    const int PageSize = 10;

    public static void Map(RouteGroupBuilder api, ServerState state)
    {
        // Saves each item; a name the user already gave a quote of this company is answered "Overwrite" unless Overwrite is set.
        api.MapPost("/Quote", (JsonObject request) =>
        {
            var header = Req.Header(request);
            var body = Req.Body(request);
            var userId = Req.Str(header, "UserId");
            var overwrite = body["Overwrite"]?.GetValue<bool>() == true;
            lock (state.Lock)
            {
                var companyCode = Req.Str(header, "CompanyCode") ?? Req.Str(state.User(userId), "CompanyCode");
                if (state.User(userId) == null)
                {
                    return Reply.Wrapped(new { Status = "SYSERROR: unknown user" });
                }
                var mine = state.Quotes.Where(q => q.UserId == userId && q.CompanyCode == companyCode).ToList();
                string quoteId = null;
                foreach (var item in body["QuotesItem"]?.AsArray() ?? new JsonArray())
                {
                    var name = Req.Str(item, "QuoteName")?.Trim();
                    var named = mine.FirstOrDefault(q => string.Equals(q.Name, name, StringComparison.OrdinalIgnoreCase));
                    if (named != null && !overwrite)
                    {
                        return Reply.Wrapped(new { QuoteId = named.Id, Status = "Overwrite" });
                    }
                    var quote = named ?? mine.FirstOrDefault(q => q.Id == Req.Str(item, "QuoteId"));
                    if (quote == null)
                    {
                        if (mine.Count >= MaxLimitCount)
                        {
                            return Reply.Wrapped(new { Status = $"SYSERROR: a user keeps at most {MaxLimitCount} quotes" });
                        }
                        quote = new SavedQuote { Id = Guid.NewGuid().ToString(), UserId = userId, CompanyCode = companyCode };
                        state.Quotes.Add(quote);
                        mine.Add(quote);
                    }
                    quote.Name = name;
                    quote.CalcType = Req.Str(item, "CalcType");
                    quote.Saved = DateTime.UtcNow;
                    quote.Json = JsonNode.Parse(Req.Str(item, "QuoteJson") ?? "{}").AsObject();
                    quote.Json["QuoteId"] = quote.Id;
                    quote.Json["QuoteName"] = name;
                    quoteId = quote.Id;
                }
                return Reply.Wrapped(new { QuoteId = quoteId, Status = "Success" });
            }
        });

        api.MapGet("/Quote/list", (string userId, string companyCode, int? quoteSet) =>
        {
            lock (state.Lock)
            {
                var mine = state.Quotes.Where(q => q.UserId == userId && q.CompanyCode == companyCode).OrderByDescending(q => q.Saved).ToList();
                return Reply.Wrapped(new
                {
                    UserId = userId,
                    CompanyCode = companyCode,
                    TotalQuoteCount = mine.Count,
                    QuotesList = mine.Skip((quoteSet ?? 0) * PageSize).Take(PageSize).Select(Item).ToList(),
                    MaxLimitCount
                });
            }
        });

        api.MapGet("/Quote/details", (string quoteId) =>
        {
            lock (state.Lock)
            {
                var quote = state.Quotes.FirstOrDefault(q => q.Id == quoteId);
                return quote == null
                    ? Reply.Wrapped(new { Status = "SYSERROR: quote not found" })
                    : Reply.Wrapped(new { quote.UserId, quote.CompanyCode, TotalQuoteCount = 1, QuotesList = new[] { Item(quote) }, MaxLimitCount });
            }
        });

        api.MapDelete("/Quote", (string quoteId) =>
        {
            lock (state.Lock)
            {
                return state.Quotes.RemoveAll(q => q.Id == quoteId) == 0
                    ? Reply.Wrapped(new { QuoteId = quoteId, Status = "SYSERROR: quote not found" })
                    : Reply.Wrapped(new { QuoteId = quoteId, Status = "Success" });
            }
        });
    }

    /// <summary>
    /// QuoteJson goes out as an object: a nested JSON string would lose its escapes when the service strips the backslashes.
    /// </summary>
    static object Item(SavedQuote quote) => new { QuoteId = quote.Id, quote.CalcType, QuoteName = quote.Name, QuoteJson = quote.Json };
}
