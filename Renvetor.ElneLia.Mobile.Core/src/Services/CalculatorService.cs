/*
 * Fetches calculator layouts from a web API, runs calculations through the same API, and builds
 * layouts for three extra calculators from JSON read locally. Both remote methods build a
 * RequestInfo whose header comes from RequestHeaderCreator and POST it to AppSettings.ApiEndpoint
 * through the injected REST client. They then unwrap the returned string by dropping its first and
 * last character and stripping every backslash before parsing it. Errors in the remote methods
 * come back as a ServiceResponse with ServiceStatus.Error and a message instead of being thrown.
 */
using System.Text.Json;
using Renvetor.ElneLia.Mobile.Core.Services.Infrastructure;
using Renvetor.ElneLia.Mobile.Core.Services.Request;
using Renvetor.ElneLia.Mobile.Core.Services.Response;
using Renvetor.ELLETEC.RestClient.Helpers;
using Renvetor.ELLETEC.RestClient.Infrastructure;
using Renvetor.ELLETEC.RestClient.Interfaces;
using Renvetor.ELLETEC.RestClient.Models;
using Renvetor.ElneLia.Mobile.Core.Helpers;
using Renvetor.ElneLia.Mobile.Core.Interfaces;
using Renvetor.ElneLia.Mobile.Core.Services.Interfaces;
using Renvetor.ElneLia.Mobile.Data;
using Renvetor.ElneLia.Mobile.Models.Models;

namespace Renvetor.ElneLia.Mobile.Core.Services
{
    /// <summary>
    /// The primary constructor passes all three dependencies on to ServiceBase, which supplies the
    /// AppSettings used here for the endpoint.
    /// </summary>
    public class CalculatorService(
        IAppSettings appSettings,
        IRestClient restClient,
        IAppCacheService<ClientState> appCache) : ServiceBase(appSettings, restClient, appCache), ICalculatorService
    {
        /// <summary>
        /// Holds the same client instance given to the base class; both remote methods send their
        /// POSTs through it.
        /// </summary>
        private readonly IRestClient _restClient = restClient;

        /// <summary>
        /// On success the parsed result goes into the last ServiceResponse constructor argument.
        /// Every failure path passes default there instead, so callers should check the status
        /// before reading the data.
        /// </summary>
        public async Task<ServiceResponse<(List<CalculatorControl> calculatorControls, List<CalculatorControl> additionalControls, List<States> states)>> GetCalculatorDetails(
     Guid companyGuid, string companyCode, string calcCode, string deviceDensity, string deviceType, string userCode, string userId)
        {
            try
            {
                // These client headers travel as headerParams; the headers argument of
                // ExecuteAsync is left null.
                var headers = RequestHeaderCreator.GetWebApiClientHeader();
                // A null endpoint becomes an empty path rather than failing here.
                string path = AppSettings.ApiEndpoint ?? "";

                var reqInfo = new RequestInfo<CalculatorReqBody>
                {
                    Message = new RequestMessege<CalculatorReqBody>
                    {
                        Header = RequestHeaderCreator.GetRequestHeader(deviceType, deviceDensity, companyGuid, companyCode, userCode, userId),
                        Body = new CalculatorReqBody
                        {
                            CalcCode = calcCode,
                            UserCode = userCode,
                            CompanyGuid = companyGuid
                        }
                    }
                };

                // Any exception from this call or from the parsing below reaches the catch block,
                // which returns its message as an Error response.
                var response = await _restClient.ExecuteAsync<string, RequestInfo<CalculatorReqBody>>(
                    HttpVerb.POST,
                    reqInfo,
                    headers: null,
                    connectionTimeout: -1,
                    readWriteTimeout: -1,
                    urlParam: "",
                    urlParams: null,
                    bodyParams: null,
                    httpParamMode: HttpParamMode.BODY,
                    path: path,
                    headerParams: headers,
                    authToken: null,
                    rethrowError: false,
                    redirectIfLoginRequired: false,
                    useBasicAuth: false,
                    httpHeaders: null,
                    traceName: "CalculatorDetailWebApi");

                // A non-OK status and an empty body are both reported as "No Data", so the caller
                // cannot tell them apart.
                if (!response.IsOK() || string.IsNullOrEmpty(response.StringData))
                    return new ServiceResponse<(List<CalculatorControl> calcControls, List<CalculatorControl> calcOutput, List<States> states)>(ServiceStatus.Error, "", "No Data", null, default, default, default);

                // The range drops the outer quotes of a string-wrapped payload, so "{...}" becomes
                // {...}. A one-character body makes this range invalid and ends in the catch
                // block.
                string formattedResponse = response.StringData[1..^1];
                // Every backslash is removed, including any inside values, so the escaped inner
                // quotes become plain JSON quotes.
                formattedResponse = formattedResponse.Replace("\\", string.Empty);

                // The text "ErrorCode" appearing anywhere in the payload marks it as an error,
                // whatever its value.
                if (formattedResponse.Contains("ErrorCode"))
                    return new ServiceResponse<(List<CalculatorControl> calcControls, List<CalculatorControl> calcOutput, List<States> states)>(ServiceStatus.Error, "", "No Data", null, default, default, default);

                var jsonResponse = CalculatorDataParser.ParseJson(formattedResponse);

                return new ServiceResponse<(List<CalculatorControl> calcControls, List<CalculatorControl> calcOutput, List<States> states)>(ServiceStatus.OK, "", "", null, default, default, jsonResponse);
            }
            catch (Exception ex)
            {
                return new ServiceResponse<(List<CalculatorControl> calcControls, List<CalculatorControl> calcOutput, List<States> states)>(ServiceStatus.Error, "", ex.Message, null, default, default, default);
            }
        }

        /// <summary>
        /// Runs synchronously and wraps the result with Task.FromResult. There is no try block, so
        /// exceptions from reading or parsing reach the caller.
        /// </summary>
        public Task<ServiceResponse<List<CalculatorControl>>> GetAdditionalCalculatorDetails(string calcCode)
        {
            string staticData = string.Empty;
            // Any other code leaves staticData empty. That empty string is still parsed, and the
            // result is returned with OK.
            switch (calcCode)
            {
                case "ADDCALCRB":
                    staticData = ReadJson.RentBuyCalculatorLayoutJson();
                    break;
                case "ADDCALCMP":
                    staticData = ReadJson.ReadMonthlyPaymentJson();
                    break;
                case "ADDCALCREFI":
                    staticData = ReadJson.NewRefinanceCalculatorLayoutJson();
                    break;
            }

            var calcControls = CalculatorDataParser.ParseStaticCalcJson(staticData);
            return Task.FromResult(new ServiceResponse<List<CalculatorControl>>(ServiceStatus.OK, "", "", null, default, default, calcControls));
        }

        /// <summary>
        /// calcValues must hold the keys DeviceType, DeviceDensity, CompanyCode, UserCode, UserId,
        /// CalculatorCode and CalculatorName. A missing key throws KeyNotFoundException, which the
        /// catch block turns into an Error response.
        /// </summary>
        public async Task<ServiceResponse<(CalculatorOutputResponse calculatorOutput, Error error)>> DoCalculate(Guid companyGuid, List<InputDataReq> inputDataReq, Dictionary<string, string> calcValues)
        {
            try
            {
                var headers = RequestHeaderCreator.GetWebApiClientHeader();

                var reqInfo = new RequestInfo<CalculatorInputReqBody>
                {
                    Message = new RequestMessege<CalculatorInputReqBody>
                    {
                        Header = RequestHeaderCreator.GetRequestHeader(deviceType: calcValues["DeviceType"], deviceDensity: calcValues["DeviceDensity"], companyGuid: companyGuid, companyCode: calcValues["CompanyCode"], userCode: calcValues["UserCode"], userId: calcValues["UserId"]),
                        Body = new CalculatorInputReqBody
                        {
                            CalculatorCode = calcValues["CalculatorCode"],
                            InputData = inputDataReq,
                            CompanyGuid = companyGuid,
                            CalculatorName = calcValues["CalculatorName"]
                        }
                    }
                };

                // The endpoint is passed as a positional argument in the path slot.
                var response = await _restClient.ExecuteAsync<string, RequestInfo<CalculatorInputReqBody>>(HttpVerb.POST, reqInfo, headers: null, connectionTimeout: -1,
                    readWriteTimeout: -1, urlParam: "", urlParams: null, bodyParams: null, httpParamMode: HttpParamMode.BODY,
                    AppSettings.ApiEndpoint ?? "", headerParams: headers, authToken: null, rethrowError: false, redirectIfLoginRequired: false, useBasicAuth: false,
                    httpHeaders: null, traceName: "CalculateCcAPI");

                if (!response.IsOK() || string.IsNullOrEmpty(response.StringData))
                    return new ServiceResponse<(CalculatorOutputResponse bodyData, Error errorData)>(ServiceStatus.Error, "", "No Data", null, default, default, default);

                // Performs the same unwrapping as GetCalculatorDetails, using Substring where that
                // method uses a range.
                string formattedResponse = response.StringData.Substring(1, response.StringData.Length - 2); //Removing the starting and trailing quotes!
                formattedResponse = formattedResponse.Replace("\\", string.Empty); //Removing concatenated '\'

                // This exact spelling and spacing of error code 10305 must be tested before the
                // general ErrorCode check below, which would otherwise catch it. The match returns
                // OK with a null output and the server's Error, so callers must inspect the error
                // part even when the status is OK.
                if (formattedResponse.Contains("\"ErrorCode\": \"10305\""))
                {
                    var responseInfo = JsonSerializer.Deserialize<ResponseInfo<Error>>(formattedResponse);
                    return new ServiceResponse<(CalculatorOutputResponse bodyData, Error errorData)>(ServiceStatus.OK, "", "", null, default, default, (null, responseInfo.Message.Error));
                }

                // Any other error code gives a plain Error response, and the server's error
                // details are discarded.
                if (formattedResponse.Contains("ErrorCode"))
                    return new ServiceResponse<(CalculatorOutputResponse bodyData, Error errorData)>(ServiceStatus.Error, "", "No Data", null, default, default, default);

                var responseBody = JsonSerializer.Deserialize<ResponseInfo<CalculatorOutputResponse>>(formattedResponse);

                // Deserialize yields null when the payload is the JSON literal null, and that case
                // falls through to the Error return below.
                if (responseBody is not null)
                    return new ServiceResponse<(CalculatorOutputResponse bodyData, Error errorData)>(ServiceStatus.OK, "", "", null, default, default, (responseBody.Message.Body, null));

                return new ServiceResponse<(CalculatorOutputResponse bodyData, Error errorData)>(ServiceStatus.Error, "", "No Data", null, default, default, default);
            }
            catch (Exception ex)
            {
                // The exception message becomes the response message, and both tuple parts stay
                // default.
                return new ServiceResponse<(CalculatorOutputResponse bodyData, Error errorData)>(ServiceStatus.Error, "", ex.Message, null, default, default, default);
            }
        }
    }
}
