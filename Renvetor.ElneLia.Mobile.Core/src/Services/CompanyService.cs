/*
 * Fetches the settlement company list and one company's details from the configured API endpoint
 * through the shared REST client, and returns each outcome as a ServiceResponse instead of
 * throwing. Both methods follow the same path: call ExecuteAsync with exceptions for non-OK calls
 * turned off, strip the outer quote characters and every backslash from the returned string, scan
 * the text for error markers, then deserialize it with System.Text.Json. Every failure, including
 * a caught exception, comes back with Error status and a message. Calls share no state beyond the
 * injected client and settings.
 */
using Renvetor.ELLETEC.RestClient.Models;
using Renvetor.ElneLia.Mobile.Core.Helpers;
using Renvetor.ElneLia.Mobile.Core.Interfaces;
using Renvetor.ElneLia.Mobile.Core.Services.Infrastructure;
using Renvetor.ElneLia.Mobile.Core.Services.Interfaces;
using Renvetor.ElneLia.Mobile.Core.Services.Response;
using Renvetor.ElneLia.Mobile.Models.Models;
using System.Text.Json;
using Renvetor.ElneLia.Mobile.Core.Services.Request;
using Renvetor.ELLETEC.RestClient.Interfaces;
using Renvetor.ELLETEC.RestClient.Helpers;
using Microsoft.Maui.ApplicationModel.DataTransfer;
using RestClient = Renvetor.ELLETEC.RestClient;

namespace Renvetor.ElneLia.Mobile.Core.Services
{
    public class CompanyService : ServiceBase, ICompanyService
    {
        /// <summary>
        /// This is the same client passed to the base constructor; the methods here call it
        /// directly.
        /// </summary>
        private readonly IRestClient _restClient;
        public CompanyService(IAppSettings appSettings, IRestClient restClient, IAppCacheService<Renvetor.ElneLia.Mobile.Core.Services.Infrastructure.ClientState> appCache)
            : base(appSettings, restClient, appCache)
        {
            _restClient = restClient;
        }

        /// <summary>
        /// The bool in the tuple is true on success and on an AppVersionError reply, and false for
        /// every other failure. Both failure kinds carry Error status, so only the flag and the
        /// message tell them apart.
        /// </summary>
        public async Task<ServiceResponse<ValueTuple<CompanyListResponse, bool>>> GetCompanyList()
        {
            try
            {
                // This is a GET with no request object. The resource is SettlementCompanyList with
                // the running app's version string appended as a query parameter. Because
                // throwExceptionIfCallIsNotOK is false, a failed call ends at the generic error
                // return rather than in the catch.
                var response = await _restClient.ExecuteAsync<string, RequestInfo<CompanyReqBody>>(Renvetor.ELLETEC.RestClient.Infrastructure.HttpVerb.GET
                    , null
                    , resourceObject: null
                    , resourceVersion: -1
                    , idInUrl: -1
                    , id: ""
                    , uriParameters: null
                    , postData: null
                    , type: Renvetor.ELLETEC.RestClient.Infrastructure.HttpParamMode.PostQueryString
                    , url: AppSettings.ApiEndpoint ?? ""
                    , additionalHTTPHeaders: null
                    , authToken: null
                    , throwExceptionIfCallIsNotOK: false
                    , jsonIncludeFields: false
                    , addVersionModelHeaderLimit: false
                    , customMetaTags: null
                    , resource: $"{"SettlementCompanyList"}?appVersion={Microsoft.Maui.ApplicationModel.AppInfo.VersionString}");
                // An empty reply skips all parsing and falls through to the generic error below.
                if (response.IsOK() && !string.IsNullOrEmpty(response.StringData))
                {
                    // The payload arrives as a JSON string literal. Dropping the first and last
                    // characters removes the surrounding quotes, and removing backslashes
                    // unescapes the inner quotes, so "{\"A\":1}" becomes {"A":1}. A one-character
                    // reply makes Substring throw, which the catch turns into an Error response.
                    // CompanyLogoUrl is renamed to CompanyLogoUrlColor before deserializing.
                    var responseData = response.StringData.Substring(1, response.StringData.Length - 2).Replace(@"\", string.Empty).Replace("\"CompanyLogoUrl\"", "\"CompanyLogoUrlColor\"");
                    // This is a plain substring search over the whole payload. It runs before the
                    // ErrorCode check, so a version error wins when both markers appear.
                    if (responseData.Contains("AppVersionError"))
                    {
                        return new ServiceResponse<ValueTuple<CompanyListResponse, bool>>(
                            Renvetor.ELLETEC.RestClient.Infrastructure.ServiceStatus.Error,
                            string.Empty,
                            "AppVersionError",
                            exception: null, 0, 0, new(null, true));
                    }

                    if (responseData.Contains("ErrorCode"))
                    {
                        return new ServiceResponse<ValueTuple<CompanyListResponse, bool>>(
                            Renvetor.ELLETEC.RestClient.Infrastructure.ServiceStatus.Error,
                            string.Empty,
                            "Problem in retrieving Company list",
                            exception: null, 0, 0, new(null, false));
                    }


                    //response data deserialize into company object
                    var responseObject = JsonSerializer.Deserialize<ResponseInfo<CompanyListResponse>>(responseData);

                    // The call succeeds if either AppInfo or CompanyList was read. If the object
                    // is null, or both members are null, control falls through to the generic
                    // error.
                    if (responseObject?.Message.Body?.AppInfo != null || responseObject?.Message.Body?.CompanyList != null)
                    {
                        //Success case
                        return new ServiceResponse<ValueTuple<CompanyListResponse, bool>>(
                            Renvetor.ELLETEC.RestClient.Infrastructure.ServiceStatus.Ok,
                            string.Empty,
                            "",
                            exception: null, 0, 0, new(responseObject.Message.Body, true));

                    }

                }

                return new ServiceResponse<ValueTuple<CompanyListResponse, bool>>(
                    Renvetor.ELLETEC.RestClient.Infrastructure.ServiceStatus.Error,
                    string.Empty,
                    "Problem in retrieving Company list",
                    exception: null, 0, 0, new(null, false));
            }
            catch (Exception e)
            {

                // Only the exception's message is returned; the exception object itself is not
                // attached.
                return new ServiceResponse<ValueTuple<CompanyListResponse, bool>>(
                    Renvetor.ELLETEC.RestClient.Infrastructure.ServiceStatus.Error,
                    string.Empty,
                    e.Message.ToString(),
                    exception: null, 0, 0, new(null, false));
            }
        }

        /// <summary>
        /// Builds a POST whose header and body both carry the company identifiers. firstCallFlag
        /// defaults to "Y" and is passed through to the body unchanged.
        /// </summary>
        public async Task<ServiceResponse<Company>> GetCompanyDetails(Guid companyGUID, string companyCode, string deviceType, string deviceDensity, string? userCode = null, string? userId = null, string firstCallFlag = "Y")
        {
            try
            {

                // The web API client headers come from the helper, called here with a null
                // argument, and are sent with the POST.
                Dictionary<string, string> additionalHTTPHeaders = RequestHeaderCreator.GetWebApiClientHeader(null);
                // companyGUID and userCode appear both in the request header and in the body, and
                // companyCode only in the header.
                var requestData = new RequestInfo<CompanyReqBody>
                {
                    Message = new RequestMessege<CompanyReqBody>
                    {
                        Header = RequestHeaderCreator.GetRequestHeader(deviceType, deviceDensity, companyGUID, companyCode, userCode: userCode, userId: userId),
                        Body = new CompanyReqBody
                        {
                            CompanyGUID = companyGUID,
                            FirstCallFlag = firstCallFlag,
                            UserCode = userCode
                        }
                    }
                };
                // The request object is sent to the CompanyDetailWebAPI resource. As in the list
                // call, a failed call is not thrown and reaches the generic error return.
                var response = await _restClient.ExecuteAsync<string, RequestInfo<CompanyReqBody>>(
                    Renvetor.ELLETEC.RestClient.Infrastructure.HttpVerb.POST,
                    requestData,
                    resourceObject: null,
                    resourceVersion: -1,
                    idInUrl: -1,
                    id: "",
                    uriParameters: null,
                    postData: null,
                    type: Renvetor.ELLETEC.RestClient.Infrastructure.HttpParamMode.PostQueryString,
                    url: AppSettings.ApiEndpoint ?? "",
                    additionalHTTPHeaders: additionalHTTPHeaders,
                    authToken: null,
                    throwExceptionIfCallIsNotOK: false,
                    jsonIncludeFields: false,
                    addVersionModelHeaderLimit: false,
                    customMetaTags: null,
                    resource: "CompanyDetailWebAPI");
                if (response.IsOK() && !string.IsNullOrEmpty(response.StringData))
                {
                    // The reply is unwrapped the same way as the list reply, but without the logo
                    // field rename.
                    var responseData = response.StringData.Substring(1, response.StringData.Length - 2).Replace(@"\", "");


                    // Every occurrence of CalculatorList is replaced, in property names and values
                    // alike, so the JSON maps onto the Calculators member.
                    responseData = responseData.Replace("CalculatorList", "Calculators");
                    responseData = responseData.Replace("&#x", @"\u");
                    if (responseData.Contains("AppVersionError"))
                    {
                        return new ServiceResponse<Company>(
                            Renvetor.ELLETEC.RestClient.Infrastructure.ServiceStatus.Error,
                            string.Empty,
                            "AppVersionError",
                            exception: null, 0, 0, null);
                    }

                    // This is checked after AppVersionError, so a reply with both markers reports
                    // the version error.
                    if (responseData.Contains("ErrorCode"))
                    {
                        return new ServiceResponse<Company>(
                            Renvetor.ELLETEC.RestClient.Infrastructure.ServiceStatus.Error,
                            string.Empty,
                            "Problem in retrieving Company details",
                            exception: null, 0, 0, null);
                    }

                    //response data deserialize into company object
                    var resultObject = JsonSerializer.Deserialize<ResponseInfo<Company>>(responseData);


                    // Ok is returned whenever deserialization yields an object, even if its Body
                    // is null; a null Message throws and is caught below.
                    if (resultObject != null)
                    {
                        return new ServiceResponse<Company>(
                            Renvetor.ELLETEC.RestClient.Infrastructure.ServiceStatus.Ok,
                            string.Empty,
                            "",
                            exception: null, 0, 0, resultObject.Message.Body);

                    }

                }

                return new ServiceResponse<Company>(
                    Renvetor.ELLETEC.RestClient.Infrastructure.ServiceStatus.Error,
                    string.Empty,
                    "Problem in retrieving Company details",
                    exception: null, 0, 0, null);
            }
            catch (Exception e)
            {

                // A parse failure, a short reply or a network exception all land here with the
                // exception message.
                return new ServiceResponse<Company>(
                   Renvetor.ELLETEC.RestClient.Infrastructure.ServiceStatus.Error,
                   string.Empty,
                   e.Message,
                   exception: null, 0, 0, null);
            }
        }
    }
}
