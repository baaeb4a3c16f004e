/*
 * Quote list response. Quote is an alias for object, so each item's QuoteJson keeps whatever JSON
 * arrives, untyped.
 */
using Quote = System.Object;

namespace Renvetor.ElneLia.Mobile.Core.Services.Response;

public class GetQuoteResponse
{
    public string UserId { get; set; }
    public string CompanyCode { get; set; }
    public int TotalQuoteCount { get; set; }
    public List<QuotesItem> QuotesList { get; set; }

    public int MaxLimitCount { get; set; }
}

public class QuotesItem
{
    public string QuoteId { get; set; }
    public string CalcType { get; set; }

    public string QuoteName { get; set; }

    /// <summary>
    /// System.Text.Json deserializes a property of type object into a JsonElement.
    /// </summary>
    public Quote QuoteJson { get; set; }
}
