/*
 * Quote save result holding the quote id and a status string.
 */
namespace Renvetor.ElneLia.Mobile.Core.Services.Response;

public class QuoteResponse
{
    public string QuoteId { get; set; }
    public string Status { get; set; }
}
