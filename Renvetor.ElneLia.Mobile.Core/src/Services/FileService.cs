/*
 * Wraps a set of POST calls to the single API endpoint from app settings. Each call builds a
 * RequestInfo envelope with a device and user header plus an operation-specific body, sends it
 * through the shared rest client under an operation tag, and turns the raw string reply into a
 * ServiceResponse whose data is a tuple. The token-bearing calls first store an access token on
 * the rest client and add a tenant header, then map 401 or 403 to TokenExpired before looking at
 * the body. Reply bodies are sorted by substring search: AppVersionError first, then an Error
 * envelope, then the expected payload. Every method body sits inside a bare try/catch, so any
 * exception, JSON failures included, ends in a generic Error response instead of reaching the
 * caller.
 */
using System.Text.Json;
using Renvetor.ELLETEC.RestClient.Helpers;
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
using Error = Renvetor.ElneLia.Mobile.Models.Models.Error;
using User = Renvetor.ElneLia.Mobile.Models.User;

namespace Renvetor.ElneLia.Mobile.Core.Services
{
    /// <summary>
    /// Inherits settings and cache plumbing from ServiceBase; the methods here read only
    /// AppSettings.ApiEndpoint from it and otherwise use the injected rest client.
    /// </summary>
    public class FileService : ServiceBase, IFileService
    {
        #region Constructor
        /// <summary>
        /// Every call in this class goes through this client, and the token-setting methods change
        /// its current auth token, so that token is state shared by all methods using this
        /// instance.
        /// </summary>
        private readonly IRestClient _restClient;
        /// <summary>
        /// The same rest client instance is handed to the base constructor and kept in the field
        /// below.
        /// </summary>
        public FileService(IAppSettings appSettings, IRestClient restClient, IAppCacheService<ClientState> appCache) : base(appSettings, restClient, appCache)
        {
            _restClient = restClient;
        }
        #endregion

        #region Interface Implementation
        /// <summary>
        /// Posts the status, period filter, shared flag, the user's phone and any shared-file data.
        /// The file card list comes back in the tuple's first item, or a server Error in its
        /// second. A 401 or 403 gives Error status with TokenExpired. A non-OK or empty reply gives
        /// Error status with a retrieval failure text. An AppVersionError body gives Success with
        /// both items null.
        /// </summary>
        public async Task<ServiceResponse<(List<FileCardListResponse>?, Error?)>> GetCombinedFiles(string status,
            string period, bool isShared, string accessToken, string tenantType, User user, List<FilesSharedInfo>? sharedFilesRequestData)
        {
            try
            {
                // Built from the tenant type and passed as extra headers on the call below; the
                // methods that set no access token do not send it either.
                var compHeader = RequestHeaderCreator.GetWebApiClientHeader(tenantType);
                // user.DeviceInfo is dereferenced here, so a user without device info throws
                // NullReferenceException, which the bare catch turns into the generic failure.
                var requestData = new RequestInfo<CombinedFileCardListReqBody>
                {
                    Message = new RequestMessege<CombinedFileCardListReqBody>
                    {
                        Header = RequestHeaderCreator.GetRequestHeader(user.DeviceInfo.DeviceType, user.DeviceInfo.DeviceDensity, Guid.Empty, user.CompanyCode, user.UserCode, user.UserId),
                        Body = new CombinedFileCardListReqBody
                        {
                            MobileNumber = user.Phone,
                            Status = status,
                            DateFilter = period,
                            IsShared = isShared,
                            SharedFilesRequestData = sharedFilesRequestData
                        }
                    }
                };
                // The token is stored on the shared client rather than passed per request, so it
                // has to be set before ExecuteAsync runs.
                var authToken = new AuthToken { TokenType = "access_token", AccessToken = accessToken };
                _restClient.SetCurrentAuthToken(authToken);

                // The reply is requested as a string so the body can be searched for markers
                // before any typed parse; a null ApiEndpoint becomes an empty URL here rather than
                // throwing.
                var result = await _restClient.ExecuteAsync<string, RequestInfo<CombinedFileCardListReqBody>>(HttpVerb.POST, requestData, httpParamMode: HttpParamMode.Body, url: AppSettings.ApiEndpoint ?? "", headers: compHeader, operationTag: "CombinedCoreOrderList");

                var serviceResponse = result;

                // Checked before IsOK so that an authorization failure is reported as TokenExpired
                // rather than as a general retrieval problem.
                if (serviceResponse.StatusCode == 401 || serviceResponse.StatusCode == 403)
                {
                    return new ServiceResponse<(List<FileCardListResponse>?, Error?)>(ServiceStatus.Error, string.Empty, "TokenExpired", null, 0, 0, (null, null), null, ServiceErrorType.None, string.Empty);
                }
                else if (serviceResponse.IsOK() && !string.IsNullOrEmpty(serviceResponse.StringData))
                {
                    // Must come before the Error check: the text AppVersionError itself contains
                    // Error, so reversing the order would send it to TryGetError. This branch
                    // returns Success status with null data, so a caller that looks only at the
                    // status sees success.
                    if (serviceResponse.StringData.Contains("AppVersionError"))
                    {
                        return new ServiceResponse<(List<FileCardListResponse>?, Error?)>(ServiceStatus.Success, string.Empty, "AppVersionError", null, 0, 0, (null, null), null, ServiceErrorType.None, string.Empty);
                    }
                    else
                    {
                        // A null result means the body either has no Error text or could not be
                        // read as an error envelope; in both cases the payload parse below is
                        // attempted.
                        var error = TryGetError(serviceResponse.StringData);
                        if (error != null)
                        {
                            return new ServiceResponse<(List<FileCardListResponse>?, Error?)>(ServiceStatus.Success, string.Empty, string.Empty, null, 0, 0, (null, error), null, ServiceErrorType.None, string.Empty);
                        }
                        else
                        {
                            // Expects the list wrapped in ResponseInfo under Message.Body.
                            // Example: a body that contains Error but is not valid JSON makes
                            // TryGetError return null, then this call throws JsonException and the
                            // catch returns the retrieval failure.
                            var combinedFileCardList = JsonSerializer.Deserialize<ResponseInfo<List<FileCardListResponse>>>(serviceResponse.StringData);

                            // A literal JSON null body deserializes to null and the forced
                            // dereference throws into the catch; an envelope whose Message has a
                            // null Body yields Success with a null list.
                            return new ServiceResponse<(List<FileCardListResponse>?, Error?)>(ServiceStatus.Success, string.Empty, string.Empty, null, 0, 0, (combinedFileCardList!.Message.Body, null), null, ServiceErrorType.None, string.Empty);
                        }
                    }
                }
                else
                {
                    // Covers a non-OK status and an OK reply with an empty body alike; both tuple
                    // items are null.
                    return new ServiceResponse<(List<FileCardListResponse>?, Error?)>(ServiceStatus.Error, string.Empty, "Problem in retrieving File", null, 0, 0, (null, null), null, ServiceErrorType.None, string.Empty);
                }
            }
            catch
            {
                // The bare catch swallows every exception from header building, the network call
                // or parsing, so no exception detail reaches the caller.
                return new ServiceResponse<(List<FileCardListResponse>?, Error?)>(ServiceStatus.Error, string.Empty, "Problem in retrieving File", null, 0, 0, (null, null), null, ServiceErrorType.None, string.Empty);
            }
        }

        /// <summary>
        /// Same flow as GetCombinedFiles for a single order. Device type and density come from the
        /// arguments instead of user.DeviceInfo, and the order reference and requestor type are
        /// sent with the user's phone. Returns the card detail from Message.Body, or a server
        /// Error.
        /// </summary>
        public async Task<ServiceResponse<(FileCardDetailResponse?, Error?)>> GetFileCardDetail(string orderRefNum, string requestorType, string accessToken, string tenantType,
            string deviceDensity, string deviceType, User user)
        {
            try
            {
                var compHeader = RequestHeaderCreator.GetWebApiClientHeader(tenantType);
                var requestData = new RequestInfo<FileCardDetailReqBody>
                {
                    Message = new RequestMessege<FileCardDetailReqBody>
                    {
                        Header = RequestHeaderCreator.GetRequestHeader(deviceType, deviceDensity, Guid.Empty, user.CompanyCode, user.UserCode, user.UserId),
                        Body = new FileCardDetailReqBody
                        {
                            MobileNumber = user.Phone,
                            OrderId = orderRefNum,
                            RequestorType = requestorType
                        }
                    }
                };
                var authToken = new AuthToken { TokenType = "access_token", AccessToken = accessToken };
                _restClient.SetCurrentAuthToken(authToken);

                // Relies on the tenant header and the token stored on the client just above.
                var result = await _restClient.ExecuteAsync<string, RequestInfo<FileCardDetailReqBody>>(HttpVerb.POST, requestData, httpParamMode: HttpParamMode.Body, url: AppSettings.ApiEndpoint ?? "", headers: compHeader, operationTag: "CoreOrderDetails");

                var serviceResponse = result;

                if (serviceResponse.StatusCode == 401 || serviceResponse.StatusCode == 403)
                {
                    return new ServiceResponse<(FileCardDetailResponse?, Error?)>(ServiceStatus.Error, string.Empty, "TokenExpired", null, 0, 0, (null, null), null, ServiceErrorType.None, string.Empty);
                }
                else if (serviceResponse.IsOK() && !string.IsNullOrEmpty(serviceResponse.StringData))
                {
                    if (serviceResponse.StringData.Contains("AppVersionError"))
                    {
                        return new ServiceResponse<(FileCardDetailResponse?, Error?)>(ServiceStatus.Success, string.Empty, "AppVersionError", null, 0, 0, (null, null), null, ServiceErrorType.None, string.Empty);
                    }
                    else
                    {
                        var error = TryGetError(serviceResponse.StringData);
                        if (error != null)
                        {
                            return new ServiceResponse<(FileCardDetailResponse?, Error?)>(ServiceStatus.Success, string.Empty, string.Empty, null, 0, 0, (null, error), null, ServiceErrorType.None, string.Empty);
                        }
                        else
                        {
                            // Reached only after TryGetError returned null, so a readable error
                            // envelope never gets here.
                            var createSnapisFileResponse = JsonSerializer.Deserialize<ResponseInfo<FileCardDetailResponse>>(serviceResponse.StringData);

                            return new ServiceResponse<(FileCardDetailResponse?, Error?)>(ServiceStatus.Success, string.Empty, string.Empty, null, 0, 0, (createSnapisFileResponse!.Message.Body, null), null, ServiceErrorType.None, string.Empty);
                        }
                    }
                }
                else
                {
                    return new ServiceResponse<(FileCardDetailResponse?, Error?)>(ServiceStatus.Error, string.Empty, "Problem in retrieving File", null, 0, 0, (null, null), null, ServiceErrorType.None, string.Empty);
                }
            }
            catch
            {
                return new ServiceResponse<(FileCardDetailResponse?, Error?)>(ServiceStatus.Error, string.Empty, "Problem in retrieving File", null, 0, 0, (null, null), null, ServiceErrorType.None, string.Empty);
            }
        }

        /// <summary>
        /// Records when a tab of an order was viewed, and returns a flag with a message text rather
        /// than an Error object. Unlike the token-bearing calls, it sets no auth token and sends no
        /// tenant header. It also has no TokenExpired or AppVersionError branch.
        /// </summary>
        public async Task<ServiceResponse<(bool, string)>> UpdateLastViewedDateTime(string orderRefNum, string viewedTab, string fileViewedTime, string deviceDensity, string deviceType, User user)
        {
            try
            {
                var requestData = new RequestInfo<UpdateBadgeReqBody>
                {
                    Message = new RequestMessege<UpdateBadgeReqBody>
                    {
                        Header = RequestHeaderCreator.GetRequestHeader(deviceType, deviceDensity, Guid.Empty, user.CompanyCode, user.UserCode, user.UserId),
                        Body = new UpdateBadgeReqBody
                        {
                            OrderRefId = orderRefNum,
                            MobileNumber = user.Phone,
                            ViewedTab = viewedTab,
                            FileViewedTime = fileViewedTime
                        }
                    }
                };

                // This method sets no token of its own, so the call goes out with whatever auth
                // state the shared client currently holds.
                var result = await _restClient.ExecuteAsync<string, RequestInfo<UpdateBadgeReqBody>>(HttpVerb.POST, requestData, httpParamMode: HttpParamMode.Body, url: AppSettings.ApiEndpoint ?? "", operationTag: "UpdateLastViewedDateTime");

                var serviceResponse = result;

                // A body containing Failed anywhere counts as failure before the Error check, and
                // so does a non-OK or empty reply. All three cases give Error status with the
                // badge failure text.
                if (serviceResponse.IsOK() && !string.IsNullOrEmpty(serviceResponse.StringData) && !serviceResponse.StringData.Contains("Failed"))
                {
                    // Any body with the text Error is read as an error envelope here, including
                    // one that carries AppVersionError, since that marker has no branch of its own
                    // in this method.
                    if (serviceResponse.StringData.Contains("Error"))
                    {
                        var error = JsonSerializer.Deserialize<ResponseInfo<Error>>(serviceResponse.StringData);

                        // Unlike the other methods, a server error here returns Error status, with
                        // the server's description as the message. If the envelope lacks Message
                        // or Error, the dereference throws and the catch returns the generic badge
                        // failure instead.
                        return new ServiceResponse<(bool, string)>(ServiceStatus.Error, string.Empty, string.Empty, null, 0, 0, (false, error!.Message.Error.ErrorDescription), null, ServiceErrorType.None, string.Empty);
                    }
                    else
                    {
                        // Any other OK body counts as success; its content is never parsed.
                        return new ServiceResponse<(bool, string)>(ServiceStatus.Success, string.Empty, string.Empty, null, 0, 0, (true, "Badge Updated successfully"), null, ServiceErrorType.None, string.Empty);
                    }
                }
                else
                {
                    return new ServiceResponse<(bool, string)>(ServiceStatus.Error, string.Empty, string.Empty, null, 0, 0, (false, "Problem in updating badge count"), null, ServiceErrorType.None, string.Empty);
                }
            }
            catch
            {
                return new ServiceResponse<(bool, string)>(ServiceStatus.Error, string.Empty, string.Empty, null, 0, 0, (false, "Problem in updating badge count"), null, ServiceErrorType.None, string.Empty);
            }
        }

        /// <summary>
        /// Fetches the badge total for the user's phone. It sends no token or tenant header and has
        /// no TokenExpired branch, so only IsOK and the body decide the result. Server errors come
        /// back as Success, with the Error in the tuple.
        /// </summary>
        public async Task<ServiceResponse<(TotalBadgeCountResponse?, Error?)>> GetTotalBadgeCountByUser(string deviceDensity, string deviceType, User user)
        {
            try
            {
                var requestData = new RequestInfo<TotalBadgeCountReqBody>
                {
                    Message = new RequestMessege<TotalBadgeCountReqBody>
                    {
                        Header = RequestHeaderCreator.GetRequestHeader(deviceType, deviceDensity, Guid.Empty, user.CompanyCode, user.UserCode, user.UserId),
                        Body = new TotalBadgeCountReqBody
                        {
                            MobileNumber = user.Phone
                        }
                    }
                };

                var result = await _restClient.ExecuteAsync<string, RequestInfo<TotalBadgeCountReqBody>>(HttpVerb.POST, requestData, httpParamMode: HttpParamMode.Body, url: AppSettings.ApiEndpoint ?? "", operationTag: "GetTotalBadgeCountByUser");

                var serviceResponse = result;

                if (serviceResponse.IsOK() && !string.IsNullOrEmpty(serviceResponse.StringData))
                {
                    if (serviceResponse.StringData.Contains("AppVersionError"))
                    {
                        return new ServiceResponse<(TotalBadgeCountResponse?, Error?)>(ServiceStatus.Success, string.Empty, "AppVersionError", null, 0, 0, (null, null), null, ServiceErrorType.None, string.Empty);
                    }
                    else
                    {
                        // A JSON failure in the parse below is not caught locally, so it ends in
                        // the outer catch, and the payload parse is never tried.
                        if (serviceResponse.StringData.Contains("Error"))
                        {
                            var error = JsonSerializer.Deserialize<ResponseInfo<Error>>(serviceResponse.StringData);

                            return new ServiceResponse<(TotalBadgeCountResponse?, Error?)>(ServiceStatus.Success, string.Empty, string.Empty, null, 0, 0, (null, error!.Message.Error), null, ServiceErrorType.None, string.Empty);
                        }
                        else
                        {
                            // Reached only when the body has no Error text at all; the count is
                            // read from Message.Body.
                            var totalBadgeCountResponse = JsonSerializer.Deserialize<ResponseInfo<TotalBadgeCountResponse>>(serviceResponse.StringData);

                            return new ServiceResponse<(TotalBadgeCountResponse?, Error?)>(ServiceStatus.Success, string.Empty, string.Empty, null, 0, 0, (totalBadgeCountResponse!.Message.Body, null), null, ServiceErrorType.None, string.Empty);
                        }
                    }
                }
                else
                {
                    // The failure text is the same one the file retrieval methods use.
                    return new ServiceResponse<(TotalBadgeCountResponse?, Error?)>(ServiceStatus.Error, string.Empty, "Problem in retrieving File", null, 0, 0, (null, null), null, ServiceErrorType.None, string.Empty);
                }
            }
            catch
            {
                return new ServiceResponse<(TotalBadgeCountResponse?, Error?)>(ServiceStatus.Error, string.Empty, "Problem in retrieving File", null, 0, 0, (null, null), null, ServiceErrorType.None, string.Empty);
            }
        }

        /// <summary>
        /// Fetches message details for an order and a recipient, with a token and tenant header
        /// like the file calls. It adds a No Data branch and reads the payload without the
        /// ResponseInfo wrapper the other reads use.
        /// </summary>
        public async Task<ServiceResponse<(IndividualMessageResponse?, Error?)>> GetIndividualMessageDetails(IndividualMessageReqBody individualMessageReqBody, string deviceDensity, string deviceType, User user, string accessToken, string tenantType)
        {
            try
            {
                var compHeader = RequestHeaderCreator.GetWebApiClientHeader(tenantType);
                // Only the phone, order reference and recipient email are copied from the argument
                // into a fresh body; the user's own phone is not used by this method.
                var requestData = new RequestInfo<IndividualMessageReqBody>
                {
                    Message = new RequestMessege<IndividualMessageReqBody>
                    {
                        Header = RequestHeaderCreator.GetRequestHeader(deviceType, deviceDensity, Guid.Empty, user.CompanyCode, user.UserCode, user.UserId),
                        Body = new IndividualMessageReqBody
                        {
                            MobileNumber = individualMessageReqBody.MobileNumber,
                            OrderRefNum = individualMessageReqBody.OrderRefNum,
                            RecipientEmail = individualMessageReqBody.RecipientEmail
                        }
                    }
                };

                // Same token setup as the other methods, written as separate assignments; it still
                // has to come before the call.
                var authToken = new AuthToken();
                authToken.TokenType = "access_token";
                authToken.AccessToken = accessToken;
                _restClient.SetCurrentAuthToken(authToken);

                var result = await _restClient.ExecuteAsync<string, RequestInfo<IndividualMessageReqBody>>(HttpVerb.POST, requestData, httpParamMode: HttpParamMode.Body, url: AppSettings.ApiEndpoint ?? "", headers: compHeader, operationTag: "GetFileCardMessage");

                var serviceResponse = result;

                if (serviceResponse.StatusCode == 401 || serviceResponse.StatusCode == 403)
                {
                    return new ServiceResponse<(IndividualMessageResponse?, Error?)>(ServiceStatus.Error, string.Empty, "TokenExpired", null, 0, 0, (null, null), null, ServiceErrorType.None, string.Empty);
                }
                else if (serviceResponse.IsOK() && !string.IsNullOrEmpty(serviceResponse.StringData))
                {
                    if (serviceResponse.StringData.Contains("AppVersionError"))
                    {
                        return new ServiceResponse<(IndividualMessageResponse?, Error?)>(ServiceStatus.Success, string.Empty, "AppVersionError", null, 0, 0, (null, null), null, ServiceErrorType.None, string.Empty);
                    }
                    else
                    {
                        var error = TryGetError(serviceResponse.StringData);
                        if (error != null)
                        {
                            return new ServiceResponse<(IndividualMessageResponse?, Error?)>(ServiceStatus.Success, string.Empty, string.Empty, null, 0, 0, (null, error), null, ServiceErrorType.None, string.Empty);
                        }
                        else if (serviceResponse.StringData.Contains("No Data"))
                        {
                            // Reached when no error envelope was read and the body contains No
                            // Data; returns Success with the text No Data available and both tuple
                            // items null.
                            return new ServiceResponse<(IndividualMessageResponse?, Error?)>(ServiceStatus.Success, string.Empty, "No Data available", null, 0, 0, (null, null), null, ServiceErrorType.None, string.Empty);
                        }
                        else
                        {
                            // Deserialized straight into IndividualMessageResponse, not taken from
                            // Message.Body; a literal JSON null body gives Success with a null
                            // item rather than an exception.
                            var emailMessageResponse = JsonSerializer.Deserialize<IndividualMessageResponse>(serviceResponse.StringData);

                            return new ServiceResponse<(IndividualMessageResponse?, Error?)>(ServiceStatus.Success, string.Empty, string.Empty, null, 0, 0, (emailMessageResponse, null), null, ServiceErrorType.None, string.Empty);
                        }
                    }
                }
                else
                {
                    // The failure text here refers to messages, unlike the file methods.
                    return new ServiceResponse<(IndividualMessageResponse?, Error?)>(ServiceStatus.Error, string.Empty, "Problem in retrieving Messages", null, 0, 0, (null, null), null, ServiceErrorType.None, string.Empty);
                }
            }
            catch
            {
                return new ServiceResponse<(IndividualMessageResponse?, Error?)>(ServiceStatus.Error, string.Empty, "Problem in retrieving Messages", null, 0, 0, (null, null), null, ServiceErrorType.None, string.Empty);
            }
        }

        /// <summary>
        /// Posts the caller's save-message body as given, with a token and tenant header, and
        /// returns the saved message from Message.Body. Errors are found by a plain Error substring
        /// check followed by a direct envelope parse, as in GetTotalBadgeCountByUser.
        /// </summary>
        public async Task<ServiceResponse<(SaveMessageResponse?, Error?)>> SaveFileMessage(SaveMsgReqBody saveMsg, string deviceDensity, string deviceType, User user, string accessToken, string tenantType)
        {
            try
            {
                var compHeader = RequestHeaderCreator.GetWebApiClientHeader(tenantType);
                // saveMsg is used as the body itself rather than rebuilt, so every field the
                // caller set goes out with the request.
                var requestData = new RequestInfo<SaveMsgReqBody>
                {
                    Message = new RequestMessege<SaveMsgReqBody>
                    {
                        Header = RequestHeaderCreator.GetRequestHeader(deviceType, deviceDensity, Guid.Empty, user.CompanyCode, user.UserCode, user.UserId),
                        Body = saveMsg
                    }
                };
                var authToken = new AuthToken { TokenType = "access_token", AccessToken = accessToken };
                _restClient.SetCurrentAuthToken(authToken);

                var result = await _restClient.ExecuteAsync<string, RequestInfo<SaveMsgReqBody>>(HttpVerb.POST, requestData, httpParamMode: HttpParamMode.Body, url: AppSettings.ApiEndpoint ?? "", headers: compHeader, operationTag: "SaveMessage");

                var serviceResponse = result;

                if (serviceResponse.StatusCode == 401 || serviceResponse.StatusCode == 403)
                {
                    return new ServiceResponse<(SaveMessageResponse?, Error?)>(ServiceStatus.Error, string.Empty, "TokenExpired", null, 0, 0, (null, null), null, ServiceErrorType.None, string.Empty);
                }
                else if (serviceResponse.IsOK() && !string.IsNullOrEmpty(serviceResponse.StringData))
                {
                    if (serviceResponse.StringData.Contains("AppVersionError"))
                    {
                        return new ServiceResponse<(SaveMessageResponse?, Error?)>(ServiceStatus.Success, string.Empty, "AppVersionError", null, 0, 0, (null, null), null, ServiceErrorType.None, string.Empty);
                    }
                    else
                    {
                        // AppVersionError was handled above, so this branch catches other bodies
                        // mentioning Error. Their envelope's Error goes into the tuple with
                        // Success status.
                        if (serviceResponse.StringData.Contains("Error"))
                        {
                            var error = JsonSerializer.Deserialize<ResponseInfo<Error>>(serviceResponse.StringData);

                            return new ServiceResponse<(SaveMessageResponse?, Error?)>(ServiceStatus.Success, string.Empty, string.Empty, null, 0, 0, (null, error!.Message.Error), null, ServiceErrorType.None, string.Empty);
                        }
                        else
                        {
                            // Reached only for bodies without Error text; the saved message is
                            // read from Message.Body.
                            var emailMessageResponse = JsonSerializer.Deserialize<ResponseInfo<SaveMessageResponse>>(serviceResponse.StringData);

                            return new ServiceResponse<(SaveMessageResponse?, Error?)>(ServiceStatus.Success, string.Empty, string.Empty, null, 0, 0, (emailMessageResponse!.Message.Body, null), null, ServiceErrorType.None, string.Empty);
                        }
                    }
                }
                else
                {
                    return new ServiceResponse<(SaveMessageResponse?, Error?)>(ServiceStatus.Error, string.Empty, "Problem in sending message", null, 0, 0, (null, null), null, ServiceErrorType.None, string.Empty);
                }
            }
            catch
            {
                return new ServiceResponse<(SaveMessageResponse?, Error?)>(ServiceStatus.Error, string.Empty, "Problem in sending message", null, 0, 0, (null, null), null, ServiceErrorType.None, string.Empty);
            }
        }

        /// <summary>
        /// Marks a conversation as read. It takes company code, user code and user id as separate
        /// strings instead of a User, and sends no phone, token or tenant header. It reads the
        /// payload unwrapped and, like the badge calls, has no TokenExpired branch.
        /// </summary>
        public async Task<ServiceResponse<(UpdateMsgReadStatusResponse?, Error?)>> UpdateMessageReadStatus(string conversationId, string deviceDensity, string deviceType, string userCode, string userId, string companyCode)
        {
            try
            {
                var requestData = new RequestInfo<UpdateMessageReadStatusReqBody>
                {
                    Message = new RequestMessege<UpdateMessageReadStatusReqBody>
                    {
                        Header = RequestHeaderCreator.GetRequestHeader(deviceType, deviceDensity, Guid.Empty, companyCode, userCode, userId),
                        Body = new UpdateMessageReadStatusReqBody
                        {
                            ConversationId = conversationId
                        }
                    }
                };

                // No token is set in this method, so the call uses whatever auth state the shared
                // client already has.
                var result = await _restClient.ExecuteAsync<string, RequestInfo<UpdateMessageReadStatusReqBody>>(HttpVerb.POST, requestData, httpParamMode: HttpParamMode.Body, url: AppSettings.ApiEndpoint ?? "", operationTag: "UpdateMessageReadStatus");

                var serviceResponse = result;

                if (serviceResponse.IsOK() && !string.IsNullOrEmpty(serviceResponse.StringData))
                {
                    if (serviceResponse.StringData.Contains("AppVersionError"))
                    {
                        return new ServiceResponse<(UpdateMsgReadStatusResponse?, Error?)>(ServiceStatus.Success, string.Empty, "AppVersionError", null, 0, 0, (null, null), null, ServiceErrorType.None, string.Empty);
                    }
                    else
                    {
                        if (serviceResponse.StringData.Contains("Error"))
                        {
                            var error = JsonSerializer.Deserialize<ResponseInfo<Error>>(serviceResponse.StringData);

                            return new ServiceResponse<(UpdateMsgReadStatusResponse?, Error?)>(ServiceStatus.Success, string.Empty, string.Empty, null, 0, 0, (null, error!.Message.Error), null, ServiceErrorType.None, string.Empty);
                        }
                        else
                        {
                            // Read directly as UpdateMsgReadStatusResponse rather than from a
                            // ResponseInfo envelope.
                            var updateMsgResponse = JsonSerializer.Deserialize<UpdateMsgReadStatusResponse>(serviceResponse.StringData);

                            return new ServiceResponse<(UpdateMsgReadStatusResponse?, Error?)>(ServiceStatus.Success, string.Empty, string.Empty, null, 0, 0, (updateMsgResponse, null), null, ServiceErrorType.None, string.Empty);
                        }
                    }
                }
                else
                {
                    // Reuses the file retrieval failure text for a read-status update.
                    return new ServiceResponse<(UpdateMsgReadStatusResponse?, Error?)>(ServiceStatus.Error, string.Empty, "Problem in retrieving File", null, 0, 0, (null, null), null, ServiceErrorType.None, string.Empty);
                }
            }
            catch
            {
                return new ServiceResponse<(UpdateMsgReadStatusResponse?, Error?)>(ServiceStatus.Error, string.Empty, "Problem in retrieving File", null, 0, 0, (null, null), null, ServiceErrorType.None, string.Empty);
            }
        }

        #endregion

        /// <summary>
        /// Returns the server Error from a ResponseInfo envelope. It returns null when the body has
        /// no Error text, cannot be parsed as JSON, or lacks Message. Only JsonException is caught
        /// here; other exceptions pass up to the calling method's catch.
        /// </summary>
        private static Error? TryGetError(string data)
        {
            // A cheap substring gate, so bodies without the text skip JSON parsing entirely.
            // String.Contains is case-sensitive here, so lower-case error does not trigger it.
            if (!data.Contains("Error"))
            {
                return null;
            }
            try
            {
                // The null-conditional chain turns a null envelope or a missing Message into null
                // instead of an exception. A Message whose Error is null also yields null, which
                // sends the caller on to its payload parse.
                return JsonSerializer.Deserialize<ResponseInfo<Error>>(data)?.Message?.Error;
            }
            catch (JsonException)
            {
                // Malformed JSON is treated as no error, which leaves the caller to attempt its
                // own parse of the same body.
                return null;
            }
        }
    }
}
