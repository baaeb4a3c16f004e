/*
 * Sends a user's app rating to the web API and fetches the app-rating configuration for a user and
 * device, returning each outcome as a ServiceResponse instead of throwing. SubmitUserResponse
 * builds a header and body from the cached user info and posts them as JSON. AppRatingConfig
 * issues a GET request and unwraps the payload. Both methods turn any exception into an Error
 * response.
 */
using Renvetor.ELLETEC.RestClient.Infrastructure;
using Renvetor.ELLETEC.RestClient.Interfaces;
using Renvetor.ELLETEC.RestClient.Models;
using Renvetor.ElneLia.Mobile.Core.Enums;
using Renvetor.ElneLia.Mobile.Core.Helpers;
using Renvetor.ElneLia.Mobile.Core.Interfaces;
using Renvetor.ElneLia.Mobile.Core.Services.Infrastructure;
using Renvetor.ElneLia.Mobile.Core.Services.Interfaces;
using Renvetor.ElneLia.Mobile.Core.Services.Request;
using Renvetor.ElneLia.Mobile.Core.Services.Response;
using System.Text.Json;

namespace Renvetor.ElneLia.Mobile.Core.Services
{
    public class AppRatingService : ServiceBase, IAppRatingService
    {
        private readonly IRestClient _restClient;
        /// <summary>
        /// The same REST client is passed to the base class and also kept in a field for
        /// SubmitUserResponse.
        /// </summary>
        public AppRatingService(IAppSettings _appSettings, IRestClient restClient, IAppCacheService<ClientState> _appCache) : base(_appSettings, restClient, _appCache)
        {
            _restClient = restClient;
        }

        public async Task<ServiceResponse<string>> SubmitUserResponse(IPowerSnapApiServices services, int score, string FeedbackText, string deviceDensity, string deviceType, string deviceId)
        {
            try
            {
                var headers = RequestHeaderCreator.GetWebApiClientHeader();

                var requestBody = new RequestInfo<AppRatingReqBody>
                {
                    Message = new RequestMessege<AppRatingReqBody>
                    {
                        Header = RequestHeaderCreator.GetRequestHeader(deviceType, deviceDensity, Guid.Empty, services.AppCache.State.UserInfo.CompanyCode, services.AppCache.State.UserInfo.UserCode, services.AppCache.State.UserInfo.UserId),
                        Body = new AppRatingReqBody
                        {
                            UserId = services.AppCache.State.UserInfo.UserId,
                            Score = score,
                            Feedback = FeedbackText,
                            DeviceId = deviceId
                        }
                    }
                };

                string requestJson = JsonSerializer.Serialize(requestBody);


                // No resource path is given, so the post goes to the bare endpoint; a null
                // ApiEndpoint becomes an empty string.
                var response = await _restClient.ExecuteAsync<string, RequestInfo<AppRatingReqBody>>(
                    HttpVerb.Post,
                    requestBody,
                    null,
                    metaData: "SubmitAppRating",
                    httpParamMode: HttpParamMode.JSON,
                    endpointUrl: AppSettings.ApiEndpoint ?? "",
                    headers: headers
                );
                return response;
            }
            catch (Exception ex)
            {
                // The caught exception travels with the Error response, so callers can inspect the
                // failure.
                return new ServiceResponse<string>(ServiceStatus.Error, null, "", ex);
            }
        }

        public async Task<ServiceResponse<AppRatingConfigDetails>> AppRatingConfig(string userId, string deviceId)
        {
            try
            {
                // The user and device ids form the path, for example "u1" and "d9" give
                // "AppRatingConfig/u1/d9".
                var response = await RestClient.ExecuteAsync(
                    verb: HttpVerb.Get,
                    resource: string.Format("AppRatingConfig/{0}/{1}", userId, deviceId),
                    endpointUrl: AppSettings.ApiEndpoint ?? ""
                );

                if (response.IsOK() && !string.IsNullOrEmpty(response.StringData))
                {
                    // A body that starts with a quote (leading whitespace ignored) is JSON text
                    // wrapped in a JSON string, so it is unwrapped once before the real parse.
                    string decodedJson = response.StringData.TrimStart().StartsWith("\"") ? JsonSerializer.Deserialize<string>(response.StringData) ?? string.Empty : response.StringData;
                    // A null result or missing Message throws on the next line, and the catch
                    // turns that into the generic error.
                    var deserializedResult = JsonSerializer.Deserialize<ResponseInfo<AppRatingConfigDetails>>(decodedJson);
                    return new ServiceResponse<AppRatingConfigDetails>(ServiceStatus.OK, "", "", null, 0, 0,
                    deserializedResult.Message.Body);
                }
                else
                {
                    // Non-OK and empty replies get the same message as exceptions, so callers
                    // can't tell them apart.
                    return new ServiceResponse<AppRatingConfigDetails>(ServiceStatus.Error, "", "Problem in retrieving App Rating Config data");
                }
            }
            catch
            {
                return new ServiceResponse<AppRatingConfigDetails>(ServiceStatus.Error, "", "Problem in retrieving App Rating Config data");
            }
        }
    }
}
