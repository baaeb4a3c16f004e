// Stand-in server: a quote as saved (its QuoteJson is the app's Quotes object).
using System.Text.Json.Nodes;

namespace PowerSnap.StandInServer;

public class SavedQuote
{
    public string Id { get; set; }

    public string UserId { get; set; }

    public string CompanyCode { get; set; }

    public string CalcType { get; set; }

    public string Name { get; set; }

    public DateTime Saved { get; set; }

    public JsonObject Json { get; set; }
}
