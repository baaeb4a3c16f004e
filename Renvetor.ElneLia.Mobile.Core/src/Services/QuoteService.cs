/*
 * Sends quote requests to the API endpoint from the app settings through the injected REST client:
 * listing or fetching quotes, saving or updating a batch, and deleting one. All three methods
 * unwrap the reply the same way: the body is first read as a JSON string literal, and that string
 * is parsed again into a response envelope whose Message.Body becomes the payload of a
 * ServiceResponse. A non-OK result, an empty body, a "SYSERROR:" marker, a null envelope or any
 * exception inside the try block each yield a Failed response instead of an exception. The only
 * state shared between methods is the injected client and settings, so the calls need no
 * particular order.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Renvetor.ELLETEC.RestClient.Infrastructure;
using Renvetor.ELLETEC.RestClient.Interfaces;
using Renvetor.ELLETEC.RestClient.Models;
using Renvetor.ElneLia.Mobile.Core.Helpers;
using Renvetor.ElneLia.Mobile.Core.Interfaces;
using Renvetor.ElneLia.Mobile.Core.Services.Infrastructure;
using Renvetor.ElneLia.Mobile.Core.Services.Interfaces;
using Renvetor.ElneLia.Mobile.Core.Services.Request;
using Renvetor.ElneLia.Mobile.Core.Services.Response;

namespace Renvetor.ElneLia.Mobile.Core.Services
{
    public class QuoteService : ServiceBase, IQuoteService
    {
        #region Private Member

        /// <summary>
        /// The same client instance is also handed to the base class; this copy is what the three
        /// methods call.
        /// </summary>
        private readonly IRestClient _restClient;

        #endregion
        #region Constructor
        public QuoteService(IAppSettings appSettings, IRestClient restClient,
            IAppCacheService<ClientState> appCache) : base(appSettings, restClient, appCache)
        {
            _restClient = restClient;
        }
        #endregion

        /// <summary>
        /// Gets the quotes.
        /// </summary>
        /// <param name="quotesType">Type of the quotes.</param>
        /// <param name="userId">The user identifier.</param>
        /// <param name="quoteId">The quote identifier.</param>
        public async Task<ServiceResponse<GetQuoteResponse>> GetQuotes(string quotesType, string userId, string? companyCode, int quoteSet, string quoteId)
        {
            try
            {
                // The resource path depends on quotesType; for example "list" with userId "u1", a
                // null companyCode and quoteSet 2 gives
                // "Quote/list?userId=u1&companyCode=&quoteSet=2", since a null interpolates as
                // empty. Any other quotesType, such as "x", gives "Quote/x?quoteId=..." and
                // ignores userId, companyCode and quoteSet.
                var result =
                await _restClient.ExecuteAsync<string, RequestInfo<object>>(
                    HttpVerb.Get,
                    endpoint: AppSettings.ApiEndpoint ?? "",
                    resourceName: quotesType == "list" ? $"Quote/{quotesType}?userId={userId}&companyCode={companyCode}&quoteSet={quoteSet}" : $"Quote/{quotesType}?quoteId={quoteId}");

                // The transport check comes first, so an error status or an empty body never
                // reaches the JSON parsing below.
                if (!result.IsOK() || string.IsNullOrEmpty(result.StringData))
                {
                    return new ServiceResponse<GetQuoteResponse>(
                        ServiceStatus.Failed,
                        "",
                        "Problem in retrieving Quotes Data");
                }
                string responseString = result.StringData;
                // The body is a JSON string that wraps the real JSON, so it is decoded once here.
                // A body that is not a JSON string throws a JsonException, which the catch turns
                // into Failed. A JSON null becomes "", and parsing "" below then throws and is
                // caught the same way.
                responseString = System.Text.Json.JsonSerializer.Deserialize<string>(responseString) ?? "";

                // The server signals errors inside the unwrapped text, so this check must run
                // after the first decode and before the envelope is parsed.
                if (responseString.Contains("SYSERROR:"))
                {
                    return new ServiceResponse<GetQuoteResponse>(
                    ServiceStatus.Failed, "", "Problem in retrieving Quotes Data");
                }

                // This is the second parse of the same text, into the envelope type. If the
                // envelope parses but its Message is null, reading Message.Body throws and the
                // catch returns Failed with that exception's text.
                var resultObject = System.Text.Json.JsonSerializer.Deserialize<Renvetor.ElneLia.Mobile.Core.Services.Response.ResponseInfo<GetQuoteResponse>>(responseString);

                if (resultObject != null)
                {
                    return new ServiceResponse<GetQuoteResponse>(
                    ServiceStatus.Success,
                    "",
                    "",
                    null,
                    resultObject.Message.Body);
                }
                else
                {
                    return new ServiceResponse<GetQuoteResponse>(
                    ServiceStatus.Failed, "", "Problem in retrieving Quotes Data");
                }
            }
            catch (Exception ex)
            {
                // Any exception, from the client call or from either parse, ends here and its
                // message becomes the failure text.
                return new ServiceResponse<GetQuoteResponse>(
                               ServiceStatus.Failed,
                               "",
                               ex.Message);
            }
        }


        /// <summary>
        /// Saves the update quote.
        /// </summary>
        public async Task<ServiceResponse<QuoteResponse>> SaveUpdateQuote(Guid companyGUID, string? companyCode, string deviceType, string deviceDensity, string userCode, string userId, List<SaveQuoteItem>? saveQuoteItems, bool overwriteQuote)
        {
            try
            {
                // This header set goes with the HTTP call, separate from the message header built
                // into the body below.
                var requestHeader = RequestHeaderCreator.GetWebApiClientHeader();

                // The body wraps the caller's items and the overwrite flag together with a
                // per-request header. The header is built from the device, company and user values
                // passed in, and companyCode may be null.
                RequestInfo<SaveQuoteList> requestInfo = new RequestInfo<SaveQuoteList>
                {
                    Message = new RequestMessege<SaveQuoteList>
                    {
                        Header = RequestHeaderCreator.GetRequestHeader(deviceType, deviceDensity, companyGUID, companyCode, userCode, userId),
                        Body = new SaveQuoteList
                        {
                            QuotesItem = saveQuoteItems,
                            Overwrite = overwriteQuote
                        }
                    }
                };
                // Unlike the GET and DELETE calls, this one sends requestInfo as a JSON body to
                // the plain "Quote" resource.
                var result =
                await _restClient.ExecuteAsync<string, RequestInfo<SaveQuoteList>>(
                                               HttpVerb.Post,
                                               requestInfo,
                                               httpParamMode: HttpParamMode.Json,
                                               endpoint: AppSettings.ApiEndpoint ?? "",
                                               requestHeader: requestHeader, resourceName: "Quote");
                if (!result.IsOK() || string.IsNullOrEmpty(result.StringData))
                {
                    return new ServiceResponse<QuoteResponse>(
                    ServiceStatus.Failed,
                    "",
                    "Problem in saving Quotes Data");
                }
                string responseString = result.StringData;
                // The reply goes through the same two-step decode as in GetQuotes: first unwrapped
                // from a JSON string, then parsed into the envelope type.
                responseString = System.Text.Json.JsonSerializer.Deserialize<string>(responseString) ?? "";

                if (responseString.Contains("SYSERROR:"))
                {
                    return new ServiceResponse<QuoteResponse>(
                    ServiceStatus.Failed, "", "Problem in saving Quotes Data");
                }

                // The save reply is parsed into the same QuoteResponse envelope that DeleteQuote
                // uses.
                var resultObject = System.Text.Json.JsonSerializer.Deserialize<ResponseInfo<QuoteResponse>>(responseString);

                if (resultObject != null)
                {
                    return new ServiceResponse<QuoteResponse>(
                    ServiceStatus.Success,
                    "",
                    "",
                    null,
                    resultObject.Message.Body);
                }
                else
                {
                    return new ServiceResponse<QuoteResponse>(
                    ServiceStatus.Failed, "", "Problem in saving Quotes Data");
                }
            }
            catch (Exception ex)
            {
                return new ServiceResponse<QuoteResponse>(
                               ServiceStatus.Failed,
                               "",
                               ex.Message);
            }
        }

        /// <summary>
        /// Deletes the quote.
        /// </summary>
        /// <param name="quoteId">The quote identifier.</param>
        public async Task<ServiceResponse<QuoteResponse>> DeleteQuote(string quoteId)
        {
            try
            {
                // The quote is named only in the query string, for example "Quote?quoteId=42"; no
                // request body is sent.
                var result =
                    await _restClient.ExecuteAsync<string, RequestInfo<object>>(
                        HttpVerb.Delete,
                        endpoint: AppSettings.ApiEndpoint ?? "",
                        resourceName: $"Quote?quoteId={quoteId}");

                if (!result.IsOK() || string.IsNullOrEmpty(result.StringData))
                {
                    return new ServiceResponse<QuoteResponse>(
                        ServiceStatus.Failed, "", "Problem in deleting Quotes Data");
                }

                string responseString = result.StringData;
                // A DELETE reply must also be a JSON string literal; a bare object body throws
                // here and is returned as Failed by the catch.
                responseString = System.Text.Json.JsonSerializer.Deserialize<string>(responseString) ?? "";

                if (responseString.Contains("SYSERROR:"))
                {
                    return new ServiceResponse<QuoteResponse>(
                        ServiceStatus.Failed, "", "Problem in deleting Quotes Data");
                }

                var resultObject = System.Text.Json.JsonSerializer.Deserialize<ResponseInfo<QuoteResponse>>(responseString);

                if (resultObject != null)
                {
                    return new ServiceResponse<QuoteResponse>(
                        ServiceStatus.Success,
                        "",
                        "",
                        null,
                        resultObject.Message.Body);
                }
                else
                {
                    return new ServiceResponse<QuoteResponse>(
                        ServiceStatus.Failed, "", "Problem in deleting Quotes Data");
                }
            }
            catch (Exception ex)
            {
                return new ServiceResponse<QuoteResponse>(
                               ServiceStatus.Failed,
                               "",
                               ex.Message);
            }
        }
        
    }
}
