/*
 * Declares reading, saving or updating, and deleting quotes.
 */
using Renvetor.ELLETEC.RestClient.Models;
using Renvetor.ElneLia.Mobile.Core.Services.Request;
using Renvetor.ElneLia.Mobile.Core.Services.Response;

namespace Renvetor.ElneLia.Mobile.Core.Services.Interfaces
{
    public interface IQuoteService
    {
        /// <summary>
        /// quoteSet is an integer, and quoteId selects a specific quote alongside the type, user
        /// and company filters.
        /// </summary>
        Task<ServiceResponse<GetQuoteResponse>> GetQuotes(string quotesType, string userId, string companyCode, int quoteSet, string quoteId);
        /// <summary>
        /// overwriteQuote tells the call whether to replace an existing quote.
        /// </summary>
        Task<ServiceResponse<QuoteResponse>> SaveUpdateQuote(Guid companyGUID, string companyCode, string deviceType, string deviceDensity, string userCode, string userId, List<SaveQuoteItem> saveQuoteItems, bool overwriteQuote);
        /// <summary>
        /// Identifies the quote only by its quoteId.
        /// </summary>
        Task<ServiceResponse<QuoteResponse>> DeleteQuote(string quoteId);
    }
}
