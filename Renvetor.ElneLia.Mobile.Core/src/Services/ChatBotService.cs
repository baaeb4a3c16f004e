/*
 * Sends a chatbot order to the web API and reports whether the call succeeded. The method builds
 * user details from the cached user info and chat details from the supplied dictionary. It also
 * builds optional quote details when input text is given. These go into a request message with
 * headers made by RequestHeaderCreator, which is posted to the configured endpoint. The raw reply
 * text decides whether the result is an error or a deserialized list.
 */
using System.Text.Json;
using Renvetor.ELLETEC.RestClient.Infrastructure;
using Renvetor.ELLETEC.RestClient.Interfaces;
using Renvetor.ELLETEC.RestClient.Models;
using Renvetor.ElneLia.Mobile.Core.Helpers;
using Renvetor.ElneLia.Mobile.Core.Interfaces;
using Renvetor.ElneLia.Mobile.Core.Services.Infrastructure;
using Renvetor.ElneLia.Mobile.Core.Services.Interfaces;
using Renvetor.ElneLia.Mobile.Core.Services.Request;
using Renvetor.ElneLia.Mobile.Core.Services.Response;
using Renvetor.ElneLia.Mobile.Models.Models;

namespace Renvetor.ElneLia.Mobile.Core.Services
{
    public class ChatBotService : ServiceBase, IChatBotService
    {
        #region | Variables |

        /// <summary>
        /// The same client handed to the base constructor, kept here for the direct post in
        /// SaveBotOrder.
        /// </summary>
        private readonly IRestClient _restClient;

        #endregion

        #region | Constructor |

        public ChatBotService(IAppSettings appSettings, IRestClient restClient, IAppCacheService<ClientState> appCache) : base(appSettings, restClient, appCache)
        {
            _restClient = restClient;
        }

        #endregion

        #region | Public methods |        

        /// <summary>
        /// saveBotOrder must hold the keys ConversationId, FileName, Stream64Encoded, WaterMark,
        /// DocumentEmailUniqueNumber, EmailCopiedDateTime, DeviceType and DeviceDensity. A missing
        /// key throws KeyNotFoundException, which the catch turns into an Error status with an
        /// empty list.
        /// </summary>
        public async Task<ServiceResponse<(List<ChatBotDataResponse>, Error)>> SaveBotOrder(IPowerSnapApiServices services, Dictionary<string, string> saveBotOrder, bool isFileUploaded, OrderDetails orderDetail, bool chatCompleted, string? inputstring = null, string? calculatorCode = null)
        {
            try
            {
                // User fields come from services.AppCache, not from the cache injected into the
                // constructor.
                UserData user = new()
                {
                    Email = services.AppCache.State.UserInfo.Email,
                    UserFirstName = services.AppCache.State.UserInfo.FirstName,
                    UserLastName = services.AppCache.State.UserInfo.LastName,
                    PhoneNo = services.AppCache.State.UserInfo.Phone,
                    AgentCompany = services.AppCache.State.UserInfo.Company
                };

                ChatBotData chat = new()
                {
                    CompanyCode = services.AppCache.State.UserInfo.CompanyCode,
                    ConversationId = saveBotOrder["ConversationId"],
                    FileName = saveBotOrder["FileName"],
                    FileStream = saveBotOrder["Stream64Encoded"],
                    IsChatCompleted = chatCompleted,
                    IsFileUploaded = isFileUploaded,
                    UserId = services.AppCache.State.UserInfo.UserId,
                    OrderDetails = orderDetail,
                    WaterMark = saveBotOrder["WaterMark"],
                    OrderUniqueNumber = saveBotOrder["DocumentEmailUniqueNumber"],
                    EmailCopiedDateTime = saveBotOrder["EmailCopiedDateTime"]
                };

                // Quote data is sent only when inputstring is non-null. An empty string still
                // produces a quote with empty InputData, and calculatorCode may be null.
                QuoteData? quote = new();
                if (inputstring != null)
                {
                    quote.CompanyCode = services.AppCache.State.UserInfo.CompanyCode;
                    quote.CalculatorCode = calculatorCode;
                    quote.OperationName = "emailResult";
                    quote.InputData = inputstring.Trim();
                }
                else
                {
                    quote = null;
                }

                // These client headers travel with the HTTP call, while the header built below
                // sits inside the message body.
                var headers = RequestHeaderCreator.GetWebApiClientHeader();

                var request = new RequestInfo<ChatBotDataResponse>
                {
                    Message = new RequestMessege<ChatBotDataResponse>
                    {
                        Header = RequestHeaderCreator.GetRequestHeader(
                            saveBotOrder["DeviceType"],
                            saveBotOrder["DeviceDensity"],
                            services.AppCache.State.UserInfo.CompanyGUID,
                            services.AppCache.State.UserInfo.CompanyCode,
                            services.AppCache.State.UserInfo.UserCode,
                            services.AppCache.State.UserInfo.UserId),
                        Body = new ChatBotDataResponse
                        {
                            UserData = user,
                            ChatBotData = chat,
                            QuoteData = quote
                        }
                    }
                };

                // Posts the request in the body to AppSettings.ApiEndpoint, or to an empty address
                // when that is null, and reads the reply as plain text.
                var serviceresponse = await _restClient.ExecuteAsync<string, RequestInfo<ChatBotDataResponse>>(HttpVerb.Post, request, null, -1, -1, "", null, null, HttpParamMode.Body, AppSettings.ApiEndpoint ?? "", headers);
                // Any case-sensitive occurrence of "Error" anywhere in the reply text counts as
                // failure, including a field name or value that merely contains it.
                if (serviceresponse.StringData.Contains("Error"))
                {
                    return new ServiceResponse<(List<ChatBotDataResponse>, Error)>
                    {
                        Status = ServiceStatus.Error,
                        Data = new(new List<ChatBotDataResponse>(), null)
                    };
                }
                else
                {
                    // The reply is expected to be a ResponseInfo wrapper whose Message.Body is the
                    // list returned to the caller. The Error half of the tuple is null on every
                    // path.
                    var deserializedResponse = JsonSerializer.Deserialize<ResponseInfo<List<ChatBotDataResponse>>>(serviceresponse.StringData);

                    return new ServiceResponse<(List<ChatBotDataResponse>, Error)>
                    {
                        Status = ServiceStatus.Success,
                        Data = new(deserializedResponse!.Message.Body, null)
                    };
                }
            }
            catch (Exception)
            {
                // Every exception, from a missing key, a null reply or malformed JSON, ends here
                // with the same result as the text check, so callers cannot tell the causes apart.
                return new ServiceResponse<(List<ChatBotDataResponse>, Error)>
                {
                    Status = ServiceStatus.Error,
                    Data = new(new List<ChatBotDataResponse>(), null)
                };
            }
        }
        #endregion
    }
}
