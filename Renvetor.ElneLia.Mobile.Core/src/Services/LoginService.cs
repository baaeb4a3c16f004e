/*
 * Handles login-time server calls. RefreshAccessToken trades a refresh token for a new access
 * token by posting to the tenant's OAuth token endpoint on its own HttpClient. GetTenantType and
 * GetUserSmsFactor post through the shared REST client instead. Both send the same envelope, a
 * RequestHeaderCreator header plus a body wrapping the User, and sort the raw reply by substring
 * checks before deserializing it. The three async methods catch every exception and return a
 * ServiceResponse, so callers learn the outcome only from the status, the message and the result
 * tuple.
 */
using Renvetor.ELLETEC.RestClient.Infrastructure;
using Renvetor.ELLETEC.RestClient.Interfaces;
using Renvetor.ELLETEC.RestClient.Models;
using Renvetor.ElneLia.Mobile.Core.Helpers;
using Renvetor.ElneLia.Mobile.Core.Interfaces;
using Renvetor.ElneLia.Mobile.Core.Services.Infrastructure;
using Renvetor.ElneLia.Mobile.Core.Services.Interfaces;
using Renvetor.ElneLia.Mobile.Core.Services.Request;
using Renvetor.ElneLia.Mobile.Core.Services.Response;
using Renvetor.ElneLia.Mobile.Models;
using Renvetor.ElneLia.Mobile.Models.Models;
using System.Net.Http.Headers;
using System.Net.Http;
using System.Text.Json;
using System.Text.Json.Nodes;
using System.Collections.Generic;

namespace Renvetor.ElneLia.Mobile.Core.Services
{
    /// <summary>
    /// Login service built on ServiceBase; it keeps its own references to the REST client and
    /// settings next to the ones given to the base.
    /// </summary>
    public class LoginService : ServiceBase, ILoginService
    {
        /// <summary>
        /// Used by the two POST methods; RefreshAccessToken does not use it and posts with a local
        /// HttpClient.
        /// </summary>
        private readonly IRestClient _restClient;
        /// <summary>
        /// Read only for RedirectUri; the POST methods read the endpoint from the AppSettings
        /// member instead.
        /// </summary>
        private readonly IAppSettings appSettings;

        /// <summary>
        /// The same settings, client and cache instances go to the base and into the two fields.
        /// </summary>
        public LoginService(IAppSettings _appSettings, IRestClient restClient, IAppCacheService<ClientState> _appCache) : base(_appSettings, restClient, _appCache)
        {
            _restClient = restClient;
            appSettings = _appSettings;
        }

        /// <summary>
        /// Every return path reports ServiceStatus.Success with a null Error in the tuple, so an
        /// empty accessToken is the only sign that the refresh failed.
        /// </summary>
        public async Task<ServiceResponse<(string accessToken, Error error)>> RefreshAccessToken(TenantDetails tenantDetails, string refreshToken)
        {
            try
            {
                using HttpClient client = new HttpClient();
                // A RedirectUri of "app.scheme" becomes "app.scheme:/callback".
                string redirectUrl = appSettings.RedirectUri + ":/callback";
                // Form fields of an OAuth 2.0 refresh_token grant, sent as
                // application/x-www-form-urlencoded by FormUrlEncodedContent.
                var requestBody = new List<KeyValuePair<string, string>>
                {
                     new KeyValuePair<string, string>("grant_type", "refresh_token"),
                        new KeyValuePair<string, string>("redirect_uri", redirectUrl),
                        new KeyValuePair<string, string>("scope", "offline_access openid "),
                         new KeyValuePair<string, string>("refresh_token",refreshToken),
                             new KeyValuePair<string, string>("client_id",tenantDetails.ClientId)
                };
                var content = new FormUrlEncodedContent(requestBody);
                // The URL is built as {OrgUri}/oauth2/{AuthorizationServerId}/v1/token, so OrgUri
                // must not end with a slash or the path gets a double slash.
                using var response = await client.PostAsync(tenantDetails.OrgUri + "/oauth2/" + tenantDetails.AuthorizationServerId + "/v1/token", content);

                if (response.IsSuccessStatusCode)
                {
                    // If the JSON has no access_token property, the indexer yields null and
                    // ToString throws; the catch below then returns an empty token.
                    var refreshAccessToken = JsonNode.Parse(response.Content.ReadAsStringAsync().Result);
                    return new(ServiceStatus.Success, string.Empty, string.Empty, null, 0, 0, (refreshAccessToken["access_token"].ToString(), null), null, Renvetor.ELLETEC.RestClient.Helpers.ServiceErrorType.NotApplicable, string.Empty);
                }
                // A non-success HTTP status lands here and yields an empty token, just like an
                // exception.
                return new(ServiceStatus.Success, string.Empty, string.Empty, null, 0, 0, (string.Empty, null), null, Renvetor.ELLETEC.RestClient.Helpers.ServiceErrorType.NotApplicable, string.Empty);
            }
            catch
            {
                // Covers network failures, invalid JSON and a missing access_token alike.
                return new(ServiceStatus.Success, string.Empty, string.Empty, null, 0, 0, (string.Empty, null), null, Renvetor.ELLETEC.RestClient.Helpers.ServiceErrorType.NotApplicable, string.Empty);
            }
        }

        public void RevokeExistingTenant(TenantDetails tenantDetails, string authInfo)
        {
            try
            {
                var requestBody = new List<KeyValuePair<string, string>>
                {
                     new KeyValuePair<string, string>("token", authInfo),
                        new KeyValuePair<string, string>("token_type_hint", "access_token")
                };
                var revokeUrl = $"{tenantDetails.OrgUri}/oauth2/{tenantDetails.AuthorizationServerId}/v1/revoke?client_id={tenantDetails.ClientId}";
                var content = new FormUrlEncodedContent(requestBody);
            }
            catch
            { }
        }

        /// <summary>
        /// Asks the API for the tenant type of the given user. A transport failure comes back as
        /// ServiceStatus.Error, while a server-reported error comes back as Success with the Error
        /// filled in the tuple.
        /// </summary>
        public async Task<ServiceResponse<(TenantTypeResponse tenantTypeResponse, Error error)>> GetTenantType(User user, string deviceDensity, string deviceType, string userCode, string userId, string companyCode)
        {
            try
            {
                var headers = RequestHeaderCreator.GetWebApiClientHeader();
                var requestInfo = new RequestInfo<TenantTypeReqBody>
                {
                    Message = new RequestMessege<TenantTypeReqBody>()
                    {
                        Header = RequestHeaderCreator.GetRequestHeader(deviceType, deviceDensity, Guid.Empty, companyCode, userCode, userId),
                        Body = new TenantTypeReqBody() { UserInfo = user }
                    }
                };

                // POSTs the envelope as a raw request to ApiEndpoint, which becomes an empty
                // string when null; the final argument names the call for the REST client.
                var response = await _restClient.ExecuteAsync<string, RequestInfo<TenantTypeReqBody>>(HttpVerb.POST, requestInfo,
                    null, -1, -1, "", null, null, HttpParamMode.RawRequest, AppSettings.ApiEndpoint ?? "", headers, null,
                    false, false, false, null, "GetTenantType").ConfigureAwait(false);

                // A failed status or an empty body both return Error with the user-facing retry
                // text.
                if (!(response.IsOK() && !string.IsNullOrEmpty(response.StringData)))
                    return new(ServiceStatus.Error, string.Empty, "Unable to Proceed to Login. Please try again", null, 0, 0, (null, null), null, Renvetor.ELLETEC.RestClient.Helpers.ServiceErrorType.NotApplicable, string.Empty);

                // Must run before the "Error" check, because "AppVersionError" also contains
                // "Error" and would otherwise go to the deserialize branch.
                if (response.StringData.Contains("AppVersionError"))
                    return new(ServiceStatus.Success, string.Empty, "AppVersionError", null, 0, 0, (null, null), null, Renvetor.ELLETEC.RestClient.Helpers.ServiceErrorType.NotApplicable, string.Empty);

                // This is a plain substring test on the whole raw reply, so "Error" anywhere in
                // it, even inside a field value, sends the reply down this branch.
                if (response.StringData.Contains("Error"))
                {
                    // A reply with no Message makes the next line throw, which the catch turns
                    // into the retry message.
                    var resInfo = JsonSerializer.Deserialize<ResponseInfo<Error>>(response.StringData);
                    return new(ServiceStatus.Success, string.Empty, string.Empty, null, 0, 0, (null, resInfo.Message.Error), null, Renvetor.ELLETEC.RestClient.Helpers.ServiceErrorType.NotApplicable, string.Empty);
                }

                var responseInfo = JsonSerializer.Deserialize<ResponseInfo<TenantTypeResponse>>(response.StringData);
                return new(ServiceStatus.Success, string.Empty, string.Empty, null, 0, 0, (responseInfo.Message.Body, null), null, Renvetor.ELLETEC.RestClient.Helpers.ServiceErrorType.NotApplicable, string.Empty);
            }
            catch
            {
                // Also catches deserialization failures from either branch above.
                return new(ServiceStatus.Error, string.Empty, "Unable to Proceed to Login. Please try again", null, 0, 0, (null, null), null, Renvetor.ELLETEC.RestClient.Helpers.ServiceErrorType.NotApplicable, string.Empty);
            }
        }

        /// <summary>
        /// Follows GetTenantType step for step, with a UserSmsFactorReqBody body, the
        /// "GetUserSmsFactor" call name and a UserSmsFactorResponse result.
        /// </summary>
        public async Task<ServiceResponse<(UserSmsFactorResponse userSmsFactor, Error error)>> GetUserSmsFactor(User user, string deviceDensity, string deviceType, string userCode, string userId, string companyCode)
        {
            try
            {
                var headers = RequestHeaderCreator.GetWebApiClientHeader();
                var requestInfo = new RequestInfo<UserSmsFactorReqBody>
                {
                    Message = new RequestMessege<UserSmsFactorReqBody>()
                    {
                        Header = RequestHeaderCreator.GetRequestHeader(deviceType, deviceDensity, Guid.Empty, companyCode, userCode, userId),
                        Body = new UserSmsFactorReqBody() { UserInfo = user }
                    }
                };

                var response = await _restClient.ExecuteAsync<string, RequestInfo<UserSmsFactorReqBody>>(HttpVerb.POST, requestInfo,
                    null, -1, -1, "", null, null, HttpParamMode.RawRequest, AppSettings.ApiEndpoint ?? "", headers, null,
                    false, false, false, null, "GetUserSmsFactor").ConfigureAwait(false);

                if (!(response.IsOK() && !string.IsNullOrEmpty(response.StringData)))
                    return new(ServiceStatus.Error, string.Empty, "Unable to Proceed to Login. Please try again", null, 0, 0, (null, null), null, Renvetor.ELLETEC.RestClient.Helpers.ServiceErrorType.NotApplicable, string.Empty);

                // Kept ahead of the broader "Error" substring test for the same reason as in
                // GetTenantType.
                if (response.StringData.Contains("AppVersionError"))
                    return new(ServiceStatus.Success, string.Empty, "AppVersionError", null, 0, 0, (null, null), null, Renvetor.ELLETEC.RestClient.Helpers.ServiceErrorType.NotApplicable, string.Empty);

                // Any "Error" substring in the raw reply routes here, and the parsed Error is
                // returned with Success status.
                if (response.StringData.Contains("Error"))
                {
                    var resInfo = JsonSerializer.Deserialize<ResponseInfo<Error>>(response.StringData);
                    return new(ServiceStatus.Success, string.Empty, string.Empty, null, 0, 0, (null, resInfo.Message.Error), null, Renvetor.ELLETEC.RestClient.Helpers.ServiceErrorType.NotApplicable, string.Empty);
                }

                var responseInfo = JsonSerializer.Deserialize<ResponseInfo<UserSmsFactorResponse>>(response.StringData);
                return new(ServiceStatus.Success, string.Empty, string.Empty, null, 0, 0, (responseInfo.Message.Body, null), null, Renvetor.ELLETEC.RestClient.Helpers.ServiceErrorType.NotApplicable, string.Empty);
            }
            catch
            {
                // Network or deserialization exceptions return the same Error status and retry
                // text as a failed response.
                return new(ServiceStatus.Error, string.Empty, "Unable to Proceed to Login. Please try again", null, 0, 0, (null, null), null, Renvetor.ELLETEC.RestClient.Helpers.ServiceErrorType.NotApplicable, string.Empty);
            }
        }
    }
}
