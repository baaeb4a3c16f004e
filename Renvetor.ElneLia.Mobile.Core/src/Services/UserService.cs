/*
 * Calls the app's Web API for user, device, notification, feedback, mail and property-tax
 * operations, and looks up addresses through a separate URL. Most methods build a RequestInfo
 * envelope with a header from RequestHeaderCreator, or send a bare GET, through the injected
 * IRestClient against AppSettings.ApiEndpoint. Each then cleans the string reply, often by
 * dropping its first and last characters and removing backslashes, and deserializes it into
 * ResponseInfo<T> to hand Message.Body back inside a ServiceResponse. Every method wraps its work
 * in try/catch and never rethrows: exceptions become a ServiceResponse, or null for the two
 * methods that return a string. GetMelissaData instead uses its own HttpClient against
 * AppSettings.MelissaDataUrl.
 */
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
using Renvetor.ElneLia.Mobile.Models;
using Renvetor.ElneLia.Mobile.Models.Models;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Net.Http;
using System.Text.Json;
using System.Threading.Tasks;

namespace Renvetor.ElneLia.Mobile.Core.Services
{
    using Models = Renvetor.ElneLia.Mobile.Models;

    /// <summary>
    /// Inherits from ServiceBase and passes the same settings, REST client and cache to its
    /// constructor. The methods share no mutable state, so their calls can be made in any order.
    /// </summary>
    public class UserService : ServiceBase, IUserService
    {
        #region Declaration
        /// <summary>
        /// This is the same client instance handed to the base constructor. Every Web API call in
        /// this class goes through it, except the address lookup in GetMelissaData.
        /// </summary>
        private readonly IRestClient _restClient;
        #endregion

        #region Constructor
        /// <summary>
        /// All three arguments are forwarded to ServiceBase unchanged, and only the REST client is
        /// also kept in a field. No method here reads the ClientState cache directly.
        /// </summary>
        public UserService(IAppSettings _appSettings, IRestClient restClient, IAppCacheService<ClientState> _appCache) : base(_appSettings, restClient, _appCache)
        {
            _restClient = restClient;
        }
        #endregion

        #region Public Method
        /// <summary>
        /// <para>Gets the dynamic popup data from Epique through Web API</para>
        /// </summary>
        /// <returns>Returns dynamic popup data that includes message, buttons details, etc.</returns>
        public async Task<ServiceResponse<DynamicPopup>> GetDynamicPopupData()
        {
            // Any exception, such as from malformed JSON or a payload too short to trim, lands in
            // the catch and produces the same failure text as a non-OK reply. Callers therefore
            // cannot tell the two apart by message.
            try
            {
                // This is a GET with no header dictionary, unlike the POST methods below that pass
                // GetWebApiClientHeader. A null ApiEndpoint is turned into an empty string rather
                // than failing at this point.
                ServiceResponse<string> _response = await _restClient.ExecuteAsync<string>(HttpVerb.GET, operationName: "DynamicPopup", baseUrl: AppSettings.ApiEndpoint ?? "");
                // The reply needs both an OK status and a non-empty body. An OK reply with empty
                // content falls through to the failure return below.
                if (_response.IsOK() && !string.IsNullOrEmpty(_response.StringData))
                {
                    // Drops the first and last character of the reply, the quotes around a JSON
                    // document that arrives as a string literal. For a payload of n characters the
                    // substring starts at index 1 and keeps n−2 characters, the same as the Length
                    // - 2 used elsewhere. For example, an 11-character reply made of a quote,
                    // {\"A\":1} and a closing quote keeps the inner 9 characters. A 1-character
                    // reply gives a length of −1, which throws and is caught.
                    _response.StringData = _response.StringData.Substring(1, _response.StringData.Length - 1 - 1);
                    // Turns each backslash-quote pair into a plain quote, so {\"A\":1} becomes
                    // {"A":1}. Backslashes that are not followed by a quote stay in place, whereas
                    // the later methods remove every backslash.
                    _response.StringData = _response.StringData.Replace("\\\"", "\"");

                    // System.Text.Json with default options matches property names
                    // case-sensitively. A reply whose names differ only in case leaves those
                    // properties unset rather than failing.
                    ResponseInfo<DynamicPopup> _dynamicPopup =
                       JsonSerializer.Deserialize<ResponseInfo<DynamicPopup>>(_response.StringData);

                    // Only Message.Body is passed on, and the rest of the envelope is discarded.
                    // If Message is null, this line throws and the catch reports a failure.
                    return new ServiceResponse<DynamicPopup>(ServiceStatus.Success, "", "", null, 0, 0, _dynamicPopup.Message.Body, null, ServiceErrorType.None, "");

                }
                // Reached when the status is not OK or the body is empty. The body of the result
                // is null.
                return new ServiceResponse<DynamicPopup>(ServiceStatus.Failure, "", "Problem in retrieving Dynamic Popup data", null, 0, 0, null, null, ServiceErrorType.None, "");
            }
            catch (Exception e)
            {
                // The exception is not inspected, so its details are lost and the result is
                // identical to the non-OK case above.
                return new ServiceResponse<DynamicPopup>(ServiceStatus.Failure, "", "Problem in retrieving Dynamic Popup data", null, 0, 0, null, null, ServiceErrorType.None, "");
            }
        }
        /// <summary>
        /// <para>Gets the user id from Epique through Web API using device id</para>
        /// </summary>
        /// <returns>Returns device user id response object</returns>
        public async Task<ServiceResponse<DeviceUserResponse>> GetDeviceUserId(string deviceDensity, string deviceType, string deviceId, string mobileNumber)
        {
            try
            {
                // This dictionary goes in as the header argument of ExecuteAsync. It is separate
                // from the Header object placed inside the message envelope just below.
                Dictionary<string, string> header = RequestHeaderCreator.GetWebApiClientHeader();
                // The envelope header gets device type and density with Guid.Empty as the company
                // GUID. The body carries both the device id and the mobile number for the server
                // to match against.
                RequestInfo<DeviceIDReqBody> deviceIdRequest = new RequestInfo<DeviceIDReqBody>()
                {
                    Message = new RequestMessege<DeviceIDReqBody>()
                    {
                        Header = RequestHeaderCreator.GetRequestHeader(deviceType, deviceDensity, Guid.Empty),
                        Body = new DeviceIDReqBody()
                        {
                            DeviceId = deviceId,
                            MobileNo = mobileNumber
                        }
                    }
                };

                // The reply is read as a raw string so that it can be cleaned by hand before
                // deserializing.
                ServiceResponse<string> _response = await _restClient.ExecuteAsync<string, RequestInfo<DeviceIDReqBody>>(HttpVerb.POST, deviceIdRequest, operationName:"GetDeviceUserId", header:header, baseUrl: AppSettings.ApiEndpoint ?? "");
                if (_response.IsOK() && !string.IsNullOrEmpty(_response.StringData))
                {
                    // Strips the surrounding quote characters, as in GetDynamicPopupData.
                    _response.StringData = _response.StringData.Substring(1, _response.StringData.Length - 2);
                    // Removes every backslash, not only those before a quote. Any escape sequence
                    // inside a value, such as a backslash-n, therefore loses its backslash before
                    // parsing.
                    _response.StringData = _response.StringData.Replace("\\", string.Empty);
                    ResponseInfo<DeviceUserResponse> _deviceUserResponse = 
                        JsonSerializer.Deserialize<ResponseInfo<DeviceUserResponse>>(_response.StringData);
                    // The server reports a missing user through sentinel values in UserId rather
                    // than an error block: "ERR_001" when no user matches the device id and
                    // "ERR_002" when none matches the mobile number. Both still return Success
                    // together with the body, so callers must check the message text or UserId to
                    // tell them from a real id. A null Body or UserId throws here and ends in the
                    // catch.
                    if (_deviceUserResponse.Message.Body.UserId.Equals("ERR_001"))
                        return new ServiceResponse<DeviceUserResponse>(ServiceStatus.Success, "User does not exist for this Device Id.", "", null, 0, 0, _deviceUserResponse.Message.Body, null, ServiceErrorType.None, "");
                    else if(_deviceUserResponse.Message.Body.UserId.Equals("ERR_002"))
                        return new ServiceResponse<DeviceUserResponse>(ServiceStatus.Success, "User does not exist for this Mobile Number.", "", null, 0, 0, _deviceUserResponse.Message.Body, null, ServiceErrorType.None, "");
                    else
                        return new ServiceResponse<DeviceUserResponse>(ServiceStatus.Success, message: "", body: _deviceUserResponse.Message.Body);
                }
                // Failure for a non-OK or empty reply, with an empty first text argument.
                return new ServiceResponse<DeviceUserResponse>(ServiceStatus.Failure, "", "Problem in retrieving user data", null, 0, 0, null, null, ServiceErrorType.None, "");
            }
            catch (Exception e)
            {
                // The catch passes "Error:0000" as the first text argument, whereas the non-OK
                // path above passes an empty string, so the two failure paths can be told apart.
                return new ServiceResponse<DeviceUserResponse>(ServiceStatus.Failure, "Error:0000", "Problem in retrieving user data", null, 0, 0, null, null, ServiceErrorType.None, "");
            }
        }

        /// <summary>
        /// <para>Saves the device id for the user in Epique database through Web API</para>
        /// </summary>
        /// <returns>Returns user id from response</returns>
        public async Task<ServiceResponse<SaveDeviceIdResponse>> SaveDeviceId(string deviceType, string deviceDensity, string deviceId, string userId)
        {
            // Unlike GetDeviceUserId, this method's signature takes deviceType before
            // deviceDensity. Both still reach GetRequestHeader in the same order, so callers must
            // pass them to match.
            try
            {
                Dictionary<string, string> header = RequestHeaderCreator.GetWebApiClientHeader();
                // The user id travels only in the envelope header via the userId argument, and the
                // body carries just DeviceId with MobileNo left unset.
                RequestInfo<DeviceIDReqBody> deviceIdRequest = new RequestInfo<DeviceIDReqBody>()
                {
                    Message = new RequestMessege<DeviceIDReqBody>()
                    {
                        Header = RequestHeaderCreator.GetRequestHeader(deviceType, deviceDensity, Guid.Empty, userId: userId),
                        Body = new DeviceIDReqBody()
                        {
                            DeviceId = deviceId
                        }
                    }
                };

                // POSTs the envelope to the "SaveDeviceId" operation.
                ServiceResponse<string> response = await _restClient.ExecuteAsync<string, RequestInfo<DeviceIDReqBody>>(HttpVerb.POST, deviceIdRequest, operationName: "SaveDeviceId", header: header, baseUrl: AppSettings.ApiEndpoint ?? "");
                // Requires an OK status and a non-empty reply before any parsing is done.
                if (response.IsOK() && !string.IsNullOrEmpty(response.StringData))
                {
                    // Works on a local copy instead of overwriting response.StringData as the
                    // earlier methods do. The trimming is the same: the first and last characters
                    // are dropped.
                    string responseData = response.StringData.Substring(1, response.StringData.Length - 2);
                    // Every backslash is removed before parsing.
                    responseData = responseData.Replace("\\", string.Empty);
                    ResponseInfo<SaveDeviceIdResponse> saveDeviceIdResponse =
                        JsonSerializer.Deserialize<ResponseInfo<SaveDeviceIdResponse>>(responseData);
                    // Success depends on an exact, case-sensitive match with the status text
                    // "Device Id saved successfully". Any other text, even one that differs only
                    // in case or spacing, yields Failure with "Error:0000". A null Status throws
                    // and is caught.
                    if (saveDeviceIdResponse.Message.Body.Status.Equals("Device Id saved successfully"))
                        return new ServiceResponse<SaveDeviceIdResponse>(ServiceStatus.Success, message: "", body: saveDeviceIdResponse.Message.Body);
                    else
                        return new ServiceResponse<SaveDeviceIdResponse>(ServiceStatus.Failure, "Error:0000", "DeviceId not saved.", null, 0, 0, null, null, ServiceErrorType.None, "");
                }
                // A non-OK or empty reply gives Failure with an empty first text argument.
                return new ServiceResponse<SaveDeviceIdResponse>(ServiceStatus.Failure, "", "DeviceId not saved.", null, 0, 0, null, null, ServiceErrorType.None, "");
            }
            catch (Exception e)
            {
                // An exception gives Failure with "Error:0000", the same as a mismatched status
                // text.
                return new ServiceResponse<SaveDeviceIdResponse>(ServiceStatus.Failure, "Error:0000", "DeviceId not saved.", null, 0, 0, null, null, ServiceErrorType.None, "");
            }
        }

        /// <summary>
        /// Creates new user in ePique
        /// </summary>
        /// <param name="newUser"> New user that needs to be created</param>
        public async Task<ServiceResponse<UserReqBody>> CreateUserAsync(string deviceDensity, string deviceType, Models.User newUser)
        {
            // A null newUser throws while the header is built below, and is reported as the
            // catch's failure.
            try
            {
                Dictionary<string, string> header = RequestHeaderCreator.GetWebApiClientHeader();
                // The envelope header is filled from the new user's own CompanyGUID, CompanyCode,
                // UserCode and UserId. The whole User object is sent as UserInfo in the body.
                RequestInfo<UserReqBody> userRequest = new RequestInfo<UserReqBody>()
                {
                    Message = new RequestMessege<UserReqBody>()
                    {
                        Header = RequestHeaderCreator.GetRequestHeader(deviceType, deviceDensity, newUser.CompanyGUID, newUser.CompanyCode, newUser.UserCode, newUser.UserId),
                        Body = new UserReqBody()
                        {
                            UserInfo = newUser
                        }
                    }
                };

                // The user is saved through the "UserDetailsSave" operation.
                ServiceResponse<string> response = await _restClient.ExecuteAsync<string, RequestInfo<UserReqBody>>(HttpVerb.POST, userRequest, operationName: "UserDetailsSave", header: header, baseUrl: AppSettings.ApiEndpoint ?? "");
                if (response.IsOK() && !string.IsNullOrEmpty(response.StringData))
                {
                    // Outer quotes are stripped and then every backslash removed, the same
                    // cleaning used by the lookup methods.
                    string responseData = response.StringData.Substring(1, response.StringData.Length - 2);
                    responseData = responseData.Replace("\\", string.Empty);

                    ResponseInfo<UserReqBody> userResponse =
                        JsonSerializer.Deserialize<ResponseInfo<UserReqBody>>(responseData);
                    // A save failure is flagged by UserCode equal to "Error:0000" inside the
                    // echoed user record. Otherwise the whole returned body is passed back,
                    // including any fields the server filled in. A null UserInfo or UserCode
                    // throws and ends in the catch.
                    if (userResponse.Message.Body.UserInfo.UserCode.Equals("Error:0000"))
                        return new ServiceResponse<UserReqBody>(ServiceStatus.Failure, "Error:0000", "User data not saved.", null, 0, 0, null, null, ServiceErrorType.None, "");
                    else
                        return new ServiceResponse<UserReqBody>(ServiceStatus.Success, "", "", null, 0, 0, userResponse.Message.Body, null, ServiceErrorType.None, "");
                }
                // A non-OK or empty reply gives Failure with a null body.
                return new ServiceResponse<UserReqBody>(ServiceStatus.Failure, "", "User data not saved.", null, 0, 0, null, null, ServiceErrorType.None, "");
            }
            catch (Exception e)
            {
                // An exception gives Failure with "Error:0000" and the same message as a rejected
                // save.
                return new ServiceResponse<UserReqBody>(ServiceStatus.Failure, "Error:0000", "User data not saved.", null, 0, 0, null, null, ServiceErrorType.None, "");
            }
            
        }

        /// <summary>
        /// The bool in the result tuple is true only when the reply mentions AppVersionError, and
        /// in that case the user part is null. In every other outcome the bool is false.
        /// </summary>
        public async Task<ServiceResponse<(UserReqBody, bool)>> GetUserAsync(string deviceDensity, string deviceType, Guid companyGuid, string companyCode, string userId, string UserCode)
        {
            try
            {
                Dictionary<string, string> header = RequestHeaderCreator.GetWebApiClientHeader();
                // Only UserCode and UserId are set on this request user, and every other property
                // keeps its default. The company values travel in the envelope header instead.
                User user = new User()
                {
                    UserCode = UserCode,
                    UserId = userId
                };

                RequestInfo<UserReqBody> userRequest = new RequestInfo<UserReqBody>()
                {
                    Message = new RequestMessege<UserReqBody>()
                    {
                        Header = RequestHeaderCreator.GetRequestHeader(deviceType, deviceDensity, companyGuid, companyCode, UserCode, userId),
                        Body = new UserReqBody()
                        {
                            UserInfo = user
                        }
                    }
                };

                // Fetching a user is a POST to "GetUserInfo", not a GET, because the lookup keys
                // travel in the envelope.
                ServiceResponse<string> response = await _restClient.ExecuteAsync<string, RequestInfo<UserReqBody>>(HttpVerb.POST, userRequest, operationName: "GetUserInfo", header: header, baseUrl: AppSettings.ApiEndpoint ?? "");
                if (response.IsOK() && !string.IsNullOrEmpty(response.StringData))
                {
                    // Trims the outer characters and removes backslashes before either the version
                    // check or deserialization.
                    string responseData = response.StringData.Substring(1, response.StringData.Length - 2);
                    responseData = responseData.Replace("\\", string.Empty);
                    // This is a substring test on the cleaned text, run before deserializing, so
                    // any occurrence of AppVersionError, even inside a field value, takes this
                    // path. It returns Success with the message "AppVersionError" and the tuple
                    // (null, true).
                    if (responseData.Contains("AppVersionError"))
                        return new ServiceResponse<(UserReqBody, bool)>(ServiceStatus.Success, "", "AppVersionError", null, 0, 0, (null, true), null, ServiceErrorType.None, "");

                    ResponseInfo<UserReqBody> userResponse =
                        JsonSerializer.Deserialize<ResponseInfo<UserReqBody>>(responseData);
                    // On the normal path the flag is always false and the body is returned as
                    // parsed.
                    return new ServiceResponse<(UserReqBody, bool)>(ServiceStatus.Success, message: "", body: (userResponse.Message.Body, false));
                }
                // A non-OK or empty reply returns (null, false) with Failure status.
                return new ServiceResponse<(UserReqBody, bool)>(ServiceStatus.Failure, "", "Problem in retrieving user data", null, 0, 0, (null, false), null, ServiceErrorType.None, "");
            }
            catch (Exception e)
            {
                // Exceptions are reported exactly like a non-OK reply.
                return new ServiceResponse<(UserReqBody, bool)>(ServiceStatus.Failure, "", "Problem in retrieving user data", null, 0, 0, (null, false), null, ServiceErrorType.None, "");
            }
            
        }

        /// <summary>
        /// Sends mail with the folder documents
        /// </summary>
        /// <param name="documents">Documents to send along with the mail</param>
        /// <returns>Email response that has the details sent to the user.</returns>
        public async Task<ServiceResponse<bool>> SendDocumentMail(string operationName, List<DocInfo> documents, string mailSubject, string mailMessage, string mailTo, string quoteDate, Models.User userInfo)
        {
            try
            {
                // FirstCallFlag is always "Y", and the subject is copied to both Subject and
                // DefaultSub. IsCCEmail becomes "Y" only when EmailValidated is true and the
                // user's IsCCEmail equals "Y". For example, EmailValidated false gives "N" without
                // reading IsCCEmail, while EmailValidated true with a null IsCCEmail throws and is
                // caught.
                EmailInput input = new EmailInput
                {
                    FirstCallFlag = "Y",
                    UserCode = userInfo.UserCode,
                    Documents = documents,
                    Email = mailTo,
                    Subject = mailSubject,
                    DefaultSub = mailSubject,
                    Body = mailMessage,
                    UserData = new UserInfoForEmail
                    {
                        FirstName = userInfo.FirstName,
                        LastName = userInfo.LastName,
                        Email = userInfo.Email,
                        IsCCEmail = (userInfo.EmailValidated && userInfo.IsCCEmail.Equals("Y")) ? "Y" : "N",
                        Phone = userInfo.Phone,
                        CompanyName = userInfo.CompanyName,
                        Company = userInfo.Company
                    }
                };

                // The whole EmailInput is serialized to a string and carried in the InputData
                // field. The request therefore nests one JSON document as a string value inside
                // another.
                string value = JsonSerializer.Serialize(input);

                // The envelope header reads userInfo.DeviceInfo, so a user without DeviceInfo
                // throws here and is reported as an undelivered mail. The company GUID is always
                // Guid.Empty.
                Dictionary<string, string> header = RequestHeaderCreator.GetWebApiClientHeader();
                RequestInfo<DocumentMailDataReq> mailRequest = new RequestInfo<DocumentMailDataReq>()
                {
                    Message = new RequestMessege<DocumentMailDataReq>()
                    {
                        Header = RequestHeaderCreator.GetRequestHeader(userInfo.DeviceInfo.DeviceType, userInfo.DeviceInfo.DeviceDensity, Guid.Empty, userInfo.CompanyCode, userInfo.UserCode, userInfo.UserId),
                        Body = new DocumentMailDataReq()
                        {
                            CompanyCode = userInfo.CompanyCode,
                            OperationName = operationName,
                            InputData = value.Trim()
                        }
                    }
                };

                // This call and the one in SendEmail are the only ones in this class that pass
                // isRefreshToken: false.
                ServiceResponse<string> response = await _restClient.ExecuteAsync<string, RequestInfo<DocumentMailDataReq>>(HttpVerb.POST, mailRequest, operationName: "MailDocumentWebApi", header: header, isRefreshToken: false, baseUrl: AppSettings.ApiEndpoint ?? "");

                
                // Both an OK status and non-empty content are needed before the reply is examined.
                if (response.IsOK() && (!string.IsNullOrEmpty(response.StringData)))
                {
                    // Strips the outer characters but does not remove backslashes, unlike the
                    // lookup methods. The text goes straight to
                    // CalculatorDataParser.CheckErrorResponse.
                    string responseData = response.StringData.Substring(1, response.StringData.Length - 2);

                    (JsonElement document, string error, string errorDescription) obj = CalculatorDataParser.CheckErrorResponse(responseData);
                    // A non-empty error from the parser makes the result Failure with false, and
                    // the parser's description becomes the message text.
                    if (!string.IsNullOrEmpty(obj.error))
                        return new ServiceResponse<bool>(ServiceStatus.Failure, "", obj.errorDescription, null, 0, 0, false, null, ServiceErrorType.None, "");

                    // Any reply without a parsed error counts as delivered and returns true.
                    return new ServiceResponse<bool>(ServiceStatus.Success, "", "", null, 0, 0, true, null, ServiceErrorType.None, "");
                }
                else
                {
                    // A non-OK or empty reply gives Failure with false.
                    return new ServiceResponse<bool>(ServiceStatus.Failure, "", "Document mail couldn't be delivered successfully.", null, 0, 0, false, null, ServiceErrorType.None, "");
                }

            }
            catch (Exception e)
            {
                // Exceptions, such as a null userInfo or DeviceInfo, produce the same text as a
                // non-OK reply.
                return new ServiceResponse<bool>(ServiceStatus.Failure, "", "Document mail couldn't be delivered successfully.", null, 0, 0, false, null, ServiceErrorType.None, "");
            }

        }

        /// <summary>
        /// Sends mail as loan estimate and checklist sheet
        /// </summary>
        /// <param name="emailValues">Dictionary contains subject, mail to, message, quote date, calculator name, operation name, deviceType, deviceDensity and other mail values</param>
        /// <param name="calculatorInputData">Calculator input data contains all input form values of the calculator </param>
        /// <param name="additionalControls">Calculator additional controls to rename the title of editable field label</param>
        /// <param name="calculatorOutputData">Calculator output data contains all output form values of the calculator </param>
        /// <param name="userInfo">User Info contains logged-in user details</param>
        /// <param name="colSpan">Col span data to identify the width column for output display for LE format and columns count</param>
        /// <returns>response of email service</returns>
        public async Task<ServiceResponse<bool>> QuoteResultMail(Dictionary<string, string> emailValues, List<CalculatorControl> calculatorInputData, List<CalculatorControl> additionalControls, 
            CalculatorOutputResponse calculatorOutputData, Models.User userInfo, ResponseInfo<Renvetor.ElneLia.Mobile.Models.Models.Error> calculatorOutputError, ColSpan colSpan)
        {
            try
            {
                // At most one of postValue and postValueError is built. Output data wins when both
                // are supplied, and if neither is present both stay null.
                InputData postValue = null;
                InputDataError postValueError = null;
                if (calculatorOutputData != null)
                {
                    // Label renaming happens only when output data exists and additionalControls
                    // is not null.
                    if (additionalControls != null)
                    {
                        // Only controls whose label is editable and whose NewTitle is not blank
                        // are renamed. For example, a control with IsLabelEditableField true and a
                        // NewTitle of two spaces is skipped.
                        IEnumerable<CalculatorControl> renamefield = additionalControls.Where
                            (l => l.IsLabelEditableField && !string.IsNullOrWhiteSpace(l.NewTitle));
                        // The result is assigned back into calculatorOutputData, so the caller's
                        // object keeps the renamed output after this method returns, even if
                        // sending fails later.
                        calculatorOutputData.OutputData = CalculatorDataParser.RenameEditableFieldinResponse(renamefield.ToList(), calculatorOutputData.OutputData);
                    }
                    // The payload reads the emailValues keys CalcName, ShowInLeFormatDefaultValue,
                    // MailMessage, MailTo and MailSubject. A missing key throws
                    // KeyNotFoundException and ends in the catch. The top-level CompanyName is set
                    // from userInfo.CompanyCode, while UserData.CompanyName comes from
                    // userInfo.CompanyName.
                    postValue = new InputData()
                    {
                        InputObject = new MailInputDetails()
                        {
                            Fields = CalculatorDataParser.ConvertInputValuesForEmail(calculatorInputData),
                            CalculatorName = emailValues["CalcName"],
                            UserData = new UserInfoForEmail()
                            {
                                Email = userInfo.Email,
                                FirstName = userInfo.FirstName,
                                LastName = userInfo.LastName,
                                IsCCEmail = (userInfo.EmailValidated && userInfo.IsCCEmail.Equals("Y")) ? "Y" : "N",
                                Phone = userInfo.Phone,
                                CompanyName = userInfo.CompanyName,
                                Company = userInfo.Company
                            },
                            OutputObject = CalculatorDataParser.ConvertOutputValuesForEmail(calculatorOutputData, colSpan: colSpan, userInfo.CompanyCode, calculatorInputData, showInLeFormatDefaultValue: emailValues["ShowInLeFormatDefaultValue"]),
                            Body = emailValues["MailMessage"],
                            Email = emailValues["MailTo"],
                            CompanyName = userInfo.CompanyCode,
                            Subject = emailValues["MailSubject"]
                        }
                    };
                }
                else if (calculatorOutputError != null)
                {
                    // The error variant sends calculatorOutputError unchanged as OutputObject and
                    // also sets DefaultSub to the subject. The ShowInLeFormatDefaultValue key is
                    // not read on this path, so it may be absent.
                    postValueError = new InputDataError()
                    {
                        InputObject = new MailInputErrorDetails()
                        {
                            Fields = CalculatorDataParser.ConvertInputValuesForEmail(calculatorInputData),
                            CalculatorName = emailValues["CalcName"],
                            UserData = new UserInfoForEmail()
                            {
                                Email = userInfo.Email,
                                FirstName = userInfo.FirstName,
                                LastName = userInfo.LastName,
                                IsCCEmail = (userInfo.EmailValidated && userInfo.IsCCEmail.Equals("Y")) ? "Y" : "N",
                                Phone = userInfo.Phone,
                                CompanyName = userInfo.CompanyName,
                                Company = userInfo.Company
                            },
                            OutputObject = calculatorOutputError,
                            Body = emailValues["MailMessage"],
                            Email = emailValues["MailTo"],
                            CompanyName = userInfo.CompanyCode,
                            Subject = emailValues["MailSubject"],
                            DefaultSub = emailValues["MailSubject"],
                        }
                    };
                }
                
                // When neither branch ran, serializing the null postValueError yields the text
                // "null", and that text is still sent as InputData.
                var value = postValue != null ? 
                    JsonSerializer.Serialize(postValue) : 
                    JsonSerializer.Serialize(postValueError);

                // The envelope header and body take DeviceType, DeviceDensity, CalculatorCode and
                // OperationName from emailValues, while the REST operation name itself is fixed.
                Dictionary<string, string> header = RequestHeaderCreator.GetWebApiClientHeader();
                RequestInfo<MailReqBody> mailRequest = new RequestInfo<MailReqBody>()
                {
                    Message = new RequestMessege<MailReqBody>()
                    {
                        Header = RequestHeaderCreator.GetRequestHeader(emailValues["DeviceType"], emailValues["DeviceDensity"], Guid.Empty, userInfo.CompanyCode, userInfo.UserCode, userInfo.UserId),
                        Body = new MailReqBody()
                        {
                            CompanyCode = userInfo.CompanyCode,
                            CalculatorCode = emailValues["CalculatorCode"],
                            OperationName = emailValues["OperationName"],
                            InputData = value.Trim()
                        }
                    }
                };
                // Unlike SendDocumentMail, this call does not set isRefreshToken.
                ServiceResponse<string> response = await _restClient.ExecuteAsync<string, RequestInfo<MailReqBody>>(HttpVerb.POST, mailRequest, operationName: "EmailResultWebApi", header: header, baseUrl: AppSettings.ApiEndpoint ?? "");
                if (response.IsOK() && !string.IsNullOrEmpty(response.StringData))
                {
                    // Same trimming as SendDocumentMail: the outer characters are dropped,
                    // backslashes are kept, and the parser checks for an error block.
                    string responseData = response.StringData.Substring(1, response.StringData.Length - 2);

                    (JsonElement document, string error, string errorDescription) obj = CalculatorDataParser.CheckErrorResponse(responseData);
                    // A server-side error becomes Failure with false and the server's description
                    // as the message text.
                    if (!string.IsNullOrEmpty(obj.error))
                        return new ServiceResponse<bool>(ServiceStatus.Failure, "", obj.errorDescription, null, 0, 0, false, null, ServiceErrorType.None, "");
                    // No error found means the quote mail counts as sent.
                    return new ServiceResponse<bool>(ServiceStatus.Success, "", "", null, 0, 0, true, null, ServiceErrorType.None, "");
                }
                else
                    return new ServiceResponse<bool>(ServiceStatus.Failure, "", "Email Quote couldn't be delivered successfully.", null, 0, 0, false, null, ServiceErrorType.None, "");
            }
            catch (Exception e)
            {
                // Exceptions, including missing dictionary keys, are reported with the same text
                // as a non-OK reply.
                return new ServiceResponse<bool>(ServiceStatus.Failure, "", "Email Quote couldn't be delivered successfully.", null, 0, 0, false, null, ServiceErrorType.None, "");
            }
        }

        /// <summary>
        /// Sends mail with the links and tasks details
        /// </summary>
        /// <param name="emailValues">Dictionary contains subject, mail to, message, quote date, calculator name, operation name, deviceType, deviceDensity and other mail values</param>
        /// <param name="userInfo">Logged in user details</param>
        /// <param name="documentUrl">Document or CampaignFulfilment URL</param>
        /// <param name="propertyAddress">Property address entered in the Edelivery and Campaign Fulfillment</param>
        /// <param name="documents">Payload contains all document details to send along with mail for Campaign Fulfillment</param>
        /// <param name="tasks">Task details for send</param>
        /// <returns>Email response that has the details sent to the user.</returns>
        public async Task<ServiceResponse<bool>> SendEmail(string operationName, Dictionary<string, string> emailValues, Models.User userInfo, string documentUrl = null, 
            string propertyAddress = null, List<DocInfo> documents = null, List<Tasks> tasks = null)
        {
            try
            {
                // DocumentCount and TaskCount are 0 when their lists are null and otherwise equal
                // the list's Count. For example, three documents and no tasks give 3 and 0. Unlike
                // SendDocumentMail, UserData has no Company and DefaultSub is not set. The
                // IsCCEmail rule is the same as there.
                EmailInput input = new EmailInput
                {
                    FirstCallFlag = "Y",
                    UserCode = userInfo.UserCode,
                    Subject = emailValues["MailSubject"],
                    Body = emailValues["MailMessage"],
                    DocumentUrl = documentUrl,
                    Email = emailValues["MailTo"],
                    Tasks = tasks,
                    Documents = documents,
                    DocumentCount = documents != null ? documents.Count : 0,
                    TaskCount = tasks != null ? tasks.Count : 0,
                    PropertyAddress = propertyAddress,
                    UserData = new UserInfoForEmail
                    {
                        FirstName = userInfo.FirstName,
                        LastName = userInfo.LastName,
                        Email = userInfo.Email,
                        IsCCEmail = (userInfo.EmailValidated && userInfo.IsCCEmail.Equals("Y")) ? "Y" : "N",
                        Phone = userInfo.Phone,
                        CompanyName = userInfo.CompanyName
                    }
                };

                // As in SendDocumentMail, the input is serialized and nested as a string inside
                // the request body.
                string value = JsonSerializer.Serialize(input);

                // The operationName parameter goes into the body, while device type and density
                // come from the emailValues entries DeviceType and DeviceDensity.
                Dictionary<string, string> header = RequestHeaderCreator.GetWebApiClientHeader();
                RequestInfo<MailReqBody> mailRequest = new RequestInfo<MailReqBody>()
                {
                    Message = new RequestMessege<MailReqBody>()
                    {
                        Header = RequestHeaderCreator.GetRequestHeader(emailValues["DeviceType"], emailValues["DeviceDensity"], Guid.Empty, userInfo.CompanyCode, userInfo.UserCode, userInfo.UserId),
                        Body = new MailReqBody()
                        {
                            CompanyCode = userInfo.CompanyCode,
                            OperationName = operationName,
                            InputData = value.Trim()
                        }
                    }
                };

                // The REST operation is fixed to "SendEmail" whatever operationName the caller
                // passed. Like the document mail call, it passes isRefreshToken: false.
                ServiceResponse<string> response = await _restClient.ExecuteAsync<string, RequestInfo<MailReqBody>>(HttpVerb.POST, mailRequest, operationName: "SendEmail", header: header, isRefreshToken: false, baseUrl: AppSettings.ApiEndpoint ?? "");

                // Both an OK status and non-empty content are required before the reply is
                // examined.
                if (response.IsOK() && !string.IsNullOrEmpty(response.StringData))
                {
                    // Branches on the raw reply containing the word "Error" anywhere. Nothing is
                    // stripped or unescaped first, so both branches deserialize the reply text as
                    // received.
                    if (response.StringData.Contains("Error"))
                    {
                        ResponseInfo<Renvetor.ElneLia.Mobile.Models.Models.Error> errorInfo =
                        JsonSerializer.Deserialize<ResponseInfo<Renvetor.ElneLia.Mobile.Models.Models.Error>>(response.StringData);
                        // A server-side error still returns Success status, with false and the
                        // error description as the message text. Only transport failures, empty
                        // replies and exceptions produce Failure.
                        return new ServiceResponse<bool>(ServiceStatus.Success, "", errorInfo.Message.Error.ErrorDescription, null, 0, 0, false, null, ServiceErrorType.None, "");
                    }
                    else
                    {
                        ResponseInfo<EmailResponse> emailInfo =
                        JsonSerializer.Deserialize<ResponseInfo<EmailResponse>>(response.StringData);
                        // If Status is a string, Convert.ToBoolean accepts "true" or "false" in
                        // any case and returns false for null. Any other text throws
                        // FormatException, which the catch reports as undelivered.
                        bool success = Convert.ToBoolean(emailInfo.Message.Body.Status);
                        return new ServiceResponse<bool>(ServiceStatus.Success, "", "", null, 0, 0, success, null, ServiceErrorType.None, "");
                    }
                }
                    
                // A non-OK or empty reply returns Failure with false.
                return new ServiceResponse<bool>(ServiceStatus.Failure, "", "Email couldn't be delivered successfully", null, 0, 0, false, null, ServiceErrorType.None, "");
            }
            catch (Exception e)
            {
                // The catch returns the same result as a non-OK reply.
                return new ServiceResponse<bool>(ServiceStatus.Failure, "", "Email couldn't be delivered successfully", null, 0, 0, false, null, ServiceErrorType.None, "");
            }

        }

        /// <summary>
        /// Gets feature list for submit feedback from Epique through Web API
        /// </summary>
        /// <returns>Returns feedback feature list in response</returns>
        public async Task<ServiceResponse<(FeatureListResponse, bool)>> GetFeedbackFeatureList()
        {
            try
            {
                // The feature list is fetched with a GET that has no header dictionary.
                ServiceResponse<string> _response = await _restClient.ExecuteAsync<string>(HttpVerb.GET, operationName: "FeatureList", baseUrl: AppSettings.ApiEndpoint ?? "");

                if (_response.IsOK() && !string.IsNullOrEmpty(_response.StringData))
                {
                    // Same cleaning as GetDeviceUserId: the outer characters are dropped and then
                    // every backslash removed.
                    _response.StringData = _response.StringData.Substring(1, _response.StringData.Length - 2);
                    _response.StringData = _response.StringData.Replace("\\", string.Empty);

                    ResponseInfo<FeatureListResponse> _featureList =
                       JsonSerializer.Deserialize<ResponseInfo<FeatureListResponse>>(_response.StringData);

                    // The bool in the tuple is always false in this method, on success and failure
                    // alike.
                    return new ServiceResponse<(FeatureListResponse, bool)>(ServiceStatus.Success, "", "", null, 0, 0, (_featureList.Message.Body, false), null, ServiceErrorType.None, "");

                }
                // A non-OK or empty reply returns (null, false).
                return new ServiceResponse<(FeatureListResponse, bool)>(ServiceStatus.Failure, "", "Problem in retrieving feedback feature data", null, 0, 0, (null, false), null, ServiceErrorType.None, "");
            }
            catch (Exception e)
            {
                // Exceptions also return (null, false), with the same message as above.
                return new ServiceResponse<(FeatureListResponse, bool)>(ServiceStatus.Failure, "", "Problem in retrieving feedback feature data", null, 0, 0, (null, false), null, ServiceErrorType.None, "");
            }
        }

        /// <summary>
        /// Gets the app store feedback config for rating from Epique through Web API
        /// </summary>
        /// <returns>Returns app store feedback details response</returns>
        public async Task<ServiceResponse<(AppStoreFeedbackResponse, bool)>> GetAppStoreFeedbackConfig()
        {
            try
            {
                // The store feedback config is fetched with a GET and no header dictionary.
                ServiceResponse<string> _response = await _restClient.ExecuteAsync<string>(HttpVerb.GET, operationName: "GetStoreFeedbackConfig", baseUrl: AppSettings.ApiEndpoint ?? "");
                if (_response.IsOK() && !string.IsNullOrEmpty(_response.StringData))
                {
                    // Only backslashes are removed here, and no outer characters are stripped, so
                    // the cleaned text is deserialized directly as an object.
                    _response.StringData = _response.StringData.Replace("\\", string.Empty);

                    ResponseInfo<AppStoreFeedbackResponse> _appStoreFeedbackConfig =
                       JsonSerializer.Deserialize<ResponseInfo<AppStoreFeedbackResponse>>(_response.StringData);

                    // The body is returned with the flag set to false.
                    return new ServiceResponse<(AppStoreFeedbackResponse, bool)>(ServiceStatus.Success, "", "", null, 0, 0, (_appStoreFeedbackConfig.Message.Body, false), null, ServiceErrorType.None, "");

                }
                // A non-OK or empty reply returns Failure with a descriptive message.
                return new ServiceResponse<(AppStoreFeedbackResponse, bool)>(ServiceStatus.Failure, "", "Problem in retrieving feedback config data", null, 0, 0, (null, false), null, ServiceErrorType.None, "");
            }
            catch (Exception e)
            {
                // Unlike the non-OK path, the catch returns an empty message text.
                return new ServiceResponse<(AppStoreFeedbackResponse, bool)>(ServiceStatus.Failure, "", "", null, 0, 0, (null, false), null, ServiceErrorType.None, "");
            }
        }

        /// <summary>
        /// Sends feedback to ePique DB
        /// </summary>
        /// <param name="selectedFeatureId">Selected feature id in submit feedback form</param>
        /// <param name="feedbackText">Input text in submit feedback form</param>
        /// <param name="selectedRadioButtonValue">Selected answered text in submit feedback form</param>
        /// <param name="userContactDetail">User Contact details in submit feedback form</param>
        /// <param name="deviceDensity"> Device Density of device </param>
        /// <param name="deviceType"> Device Type Ios / Android </param>
        /// <param name="user"> User information </param>
        /// <returns>Returns whether the feedback was submitted and the related message</returns>
        public async Task<ServiceResponse<(bool, string)>> SendFeedback(string selectedFeatureId, string feedbackText, string selectedRadioButtonValue,
            string userContactDetail, string deviceDensity, string deviceType, Models.User user)
        {
            try
            {
                Dictionary<string, string> header = RequestHeaderCreator.GetWebApiClientHeader();
                // The selected radio value is sent as AdditionalDetails and the feature id as
                // FeatureTypeMasterId. user.UserId appears in both the envelope header and the
                // body, and a null user throws and is caught.
                RequestInfo<SendUsFeedbackReqBody> _sendFeedbackRequest = new RequestInfo<SendUsFeedbackReqBody>()
                {
                    Message = new RequestMessege<SendUsFeedbackReqBody>()
                    {
                        Header = RequestHeaderCreator.GetRequestHeader(deviceType, deviceDensity, Guid.Empty, user.CompanyCode, user.UserCode, user.UserId),
                        Body = new SendUsFeedbackReqBody()
                        {
                            UserId = user.UserId,
                            FeatureTypeMasterId = selectedFeatureId,
                            FeedbackText = feedbackText,
                            AdditionalDetails = selectedRadioButtonValue,
                            UserContactDetail = userContactDetail
                        }
                    }
                };

                // The feedback envelope is POSTed to the "SendFeedback" operation.
                ServiceResponse<string> response = await _restClient.ExecuteAsync<string, RequestInfo<SendUsFeedbackReqBody>>(HttpVerb.POST, _sendFeedbackRequest, operationName: "SendFeedback", header: header, baseUrl: AppSettings.ApiEndpoint ?? "");
                if (response.IsOK() && !string.IsNullOrEmpty(response.StringData))
                {
                    // Any reply containing "Error" is treated as an error envelope and parsed
                    // without stripping or unescaping. Every other non-empty reply counts as
                    // submitted without being parsed.
                    if (response.StringData.Contains("Error"))
                    {
                        ResponseInfo<Renvetor.ElneLia.Mobile.Models.Models.Error> _errorInfo =
                        JsonSerializer.Deserialize<ResponseInfo<Renvetor.ElneLia.Mobile.Models.Models.Error>>(response.StringData);
                        // Unlike SendEmail, a server error here yields Failure. The description
                        // travels in the tuple's string, and the message text stays empty.
                        return new ServiceResponse<(bool, string)>(ServiceStatus.Failure, "", "", null, 0, 0, (false, _errorInfo.Message.Error.ErrorDescription), null, ServiceErrorType.None, "");
                    }
                    else
                        return new ServiceResponse<(bool, string)>(ServiceStatus.Success, "", "", null, 0, 0, (true, "Feedback Submitted"), null, ServiceErrorType.None, "");
                }
                else
                    return new ServiceResponse<(bool, string)>(ServiceStatus.Failure, "", "", null, 0, 0, (false, "Problem in submitting feedback"), null, ServiceErrorType.None, "");
            }
            catch (Exception e)
            {
                // The exception's Message is placed in the tuple's string, so whatever text the
                // exception carries reaches the caller.
                return new ServiceResponse<(bool, string)>(ServiceStatus.Failure, "", "", null, 0, 0, (false, e.Message), null, ServiceErrorType.None, "");
            }
        }

        /// <summary>
        /// Method to save notification settings for user
        /// </summary>
        /// <param name="deviceDensity"> Device Density </param>
        /// <param name="deviceType"> Device Type - Android/IOS </param>
        /// <param name="companyCode"> User Company Code </param>
        /// <param name="userId"> User Id </param>
        /// <param name="userCode"> User Code </param>
        public async Task<ServiceResponse<NotificationReqBody>> SaveNotificationSettings(string deviceDensity, string deviceType,
            string companyCode, string userId, string userCode, List<NotificationPreference> preferences)
        {
            try
            {
                Dictionary<string, string> header = RequestHeaderCreator.GetWebApiClientHeader();
                // The body carries the user id and the full preference list as given. A null list
                // is sent as is.
                RequestInfo<NotificationReqBody> saveNotification = new RequestInfo<NotificationReqBody>()
                {
                    Message = new RequestMessege<NotificationReqBody>()
                    {
                        Header = RequestHeaderCreator.GetRequestHeader(deviceType, deviceDensity, Guid.Empty, companyCode, userCode, userId),
                        Body = new NotificationReqBody()
                        {
                            UserId = userId,
                            Preference = preferences
                        }
                    }
                };

                // The settings are saved through the "SaveNotificationSetting" operation.
                ServiceResponse<string> response = await _restClient.ExecuteAsync<string, RequestInfo<NotificationReqBody>>(HttpVerb.POST, saveNotification, operationName: "SaveNotificationSetting", header: header, baseUrl: AppSettings.ApiEndpoint ?? "");
                if (response.IsOK() && !string.IsNullOrEmpty(response.StringData))
                {
                    // The reply is deserialized without stripping quotes or backslashes. A reply
                    // wrapped as a JSON string literal would fail to bind to the object type,
                    // throw, and be reported by the catch.
                    ResponseInfo<NotificationReqBody> userResponse =
                        JsonSerializer.Deserialize<ResponseInfo<NotificationReqBody>>(response.StringData);
                    // A failed save is flagged by the echoed UserId equal to "Error:0000".
                    // Otherwise the returned preferences body is passed back.
                    if (userResponse.Message.Body.UserId.Equals("Error:0000"))
                        return new ServiceResponse<NotificationReqBody>(ServiceStatus.Failure, "Error:0000", "User data not saved.", null, 0, 0, null, null, ServiceErrorType.None, "");
                    else
                        return new ServiceResponse<NotificationReqBody>(ServiceStatus.Success, "", "", null, 0, 0, userResponse.Message.Body, null, ServiceErrorType.None, "");
                }
                // A non-OK or empty reply returns Failure with a null body.
                return new ServiceResponse<NotificationReqBody>(ServiceStatus.Failure, "", "User data not saved.", null, 0, 0, null, null, ServiceErrorType.None, "");
            }
            catch (Exception e)
            {
                // Exceptions give Failure with an empty first text argument, unlike
                // CreateUserAsync's catch.
                return new ServiceResponse<NotificationReqBody>(ServiceStatus.Failure, "", "User data not saved.", null, 0, 0, null, null, ServiceErrorType.None, "");
            }
        }

        /// <summary>
        /// Method to get notification settings for user
        /// </summary>
        /// <param name="deviceDensity"> Device Density </param>
        /// <param name="deviceType"> Device Type - Android/IOS </param>
        /// <param name="companyCode"> User Company Code </param>
        /// <param name="userId"> User Id </param>
        /// <param name="userCode"> User Code </param>
        public async Task<ServiceResponse<(NotificationReqBody, bool)>> GetNotificationSettings(string deviceDensity, string deviceType, string companyCode, string userId, string userCode)
        {
            try
            {
                Dictionary<string, string> header = RequestHeaderCreator.GetWebApiClientHeader();
                // Only the user id goes in the body, while the company and user codes travel in
                // the envelope header.
                RequestInfo<NotificationGetReqBody> _notificationPrefReq = new RequestInfo<NotificationGetReqBody>()
                {
                    Message = new RequestMessege<NotificationGetReqBody>()
                    {
                        Header = RequestHeaderCreator.GetRequestHeader(deviceType, deviceDensity, Guid.Empty, companyCode, userCode, userId),
                        Body = new NotificationGetReqBody()
                        {
                            UserId = userId
                        }
                    }
                };

                // Reading the settings is a POST to "GetNotificationSettingsInfo".
                ServiceResponse<string> response = await _restClient.ExecuteAsync<string, RequestInfo<NotificationGetReqBody>>(HttpVerb.POST, _notificationPrefReq, operationName: "GetNotificationSettingsInfo", header: header, baseUrl: AppSettings.ApiEndpoint ?? "");
                if (response.IsOK() && !string.IsNullOrEmpty(response.StringData))
                {
                    // Outer characters are dropped and backslashes removed before the version
                    // check, as in GetUserAsync.
                    string responseData = response.StringData.Substring(1, response.StringData.Length - 2);
                    responseData = responseData.Replace("\\", string.Empty);

                    // A substring match on AppVersionError returns Success, the message
                    // "AppVersionError" and the tuple (null, true) without deserializing.
                    if (responseData.Contains("AppVersionError"))
                        return new ServiceResponse<(NotificationReqBody, bool)>(ServiceStatus.Success, "", "AppVersionError", null, 0, 0, (null, true), null, ServiceErrorType.None, "");

                    ResponseInfo<NotificationReqBody> _userResponse =
                        JsonSerializer.Deserialize<ResponseInfo<NotificationReqBody>>(responseData);
                    // On the normal path the flag is false and the parsed preferences are
                    // returned.
                    return new ServiceResponse<(NotificationReqBody, bool)>(ServiceStatus.Success, message: "", body: (_userResponse.Message.Body, false));
                }
                // A non-OK or empty reply returns (null, false) with Failure status.
                return new ServiceResponse<(NotificationReqBody, bool)>(ServiceStatus.Failure, "", "Problem in retrieving user data", null, 0, 0, (null, false), null, ServiceErrorType.None, "");
            }
            catch (Exception e)
            {
                // Exceptions are reported the same way as a non-OK reply.
                return new ServiceResponse<(NotificationReqBody, bool)>(ServiceStatus.Failure, "", "Problem in retrieving user data", null, 0, 0, (null, false), null, ServiceErrorType.None, "");
            }
        }

        /// <summary>
        /// Retrieves the melissa token
        /// </summary>
        public async Task<string> GetMelissaToken()
        {
            try
            {
                // Fetched with a GET and no header dictionary. This method returns the bare token
                // string, not a ServiceResponse.
                ServiceResponse<string> response = await _restClient.ExecuteAsync<string>(HttpVerb.GET, operationName: "GetMelissaToken", baseUrl: AppSettings.ApiEndpoint ?? "");
                // Returns null when the reply is not OK, is empty, or has a StatusCode equal to
                // the string "500". The last test runs even when IsOK passed.
                if (!(response.IsOK() && !string.IsNullOrEmpty(response.StringData)) || response.StatusCode.Equals("500"))
                {
                    return null;
                }
                else
                {
                    // Removes backslashes without trimming the outer characters, like
                    // GetAppStoreFeedbackConfig.
                    string serviceResponse = response.StringData.Replace("\\", string.Empty);

                    ResponseInfo<TokenResponseData> _result =
                        JsonSerializer.Deserialize<ResponseInfo<TokenResponseData>>(serviceResponse);

                    // A null Message or Body throws here, and the catch turns that into null, so
                    // null is the only failure signal.
                    return _result.Message.Body.Token;
                }
            }
            catch(Exception e)
            {
                // Every exception gives null, the same as an unusable reply.
                return null;
            }
            
        }

        ///<summary>
        /// Validate the melissa address api
        /// </summary>
        public async Task<ServiceResponse<(ObservableCollection<PropertyAddress>, string)>> GetMelissaData(string propertySearchText, string token, int dataCount, string stateCode)
        {
            // Created before the try, so a call that finds no results returns an empty collection
            // rather than null.
            ObservableCollection<PropertyAddress> propertyAddressResponse = new ObservableCollection<PropertyAddress>();
            try
            {
                string response = string.Empty;
                // Uses its own HttpClient rather than _restClient, so no request header, envelope
                // or ApiEndpoint applies. The client is disposed when the using block ends.
                using (HttpClient httpClient = new HttpClient())
                {
                    string url = string.Empty;
                    // Only the search text is URL-escaped, while token and stateCode are inserted
                    // as given. A null search text becomes an empty line1.
                    url = $"{AppSettings.MelissaDataUrl}?format=json&id={token}&line1={Uri.EscapeDataString(propertySearchText ?? string.Empty)}";
                    // The state parameter is added only when stateCode is not empty. For example,
                    // search text "a b", state "CA" and dataCount 5 give a query ending
                    // "&line1=a%20b&state=CA&maxrecords=5". With no state, it ends
                    // "&line1=a%20b&maxrecords=5".
                    if (!string.IsNullOrEmpty(stateCode))
                    {
                        url = $"{url}&state={stateCode}&maxrecords={dataCount}";
                    }
                    else
                    {
                        url = $"{url}&maxrecords={dataCount}";
                    }
                    // GetStringAsync throws HttpRequestException on a non-success status, and that
                    // exception goes to the catch below.
                    response = await httpClient.GetStringAsync(url);
                }
                               
                // The raw text is deserialized directly as Root, with no quote or backslash
                // cleaning.
                Root res = JsonSerializer.Deserialize<Root>(response);
                // An empty or null ErrorString means the lookup succeeded and its results can be
                // read.
                if (string.IsNullOrEmpty(res.ErrorString)) 
                {
                    // A null Results list throws here and is reported through the catch.
                    if (res.Results.Count > 0)
                    {
                        // Pairs each result with a new PropertyAddress in the original order, so
                        // the output keeps the service's ranking.
                        var propertyAddressList = res.Results.Select(propertyAddress => (propertyAddress, tempAddress: new PropertyAddress())).ToList();
                        foreach (var (propertyAddress, tempAddress) in propertyAddressList)
                        {
                            tempAddress.AddressLine1 = propertyAddress.Address.AddressLine1;
                            // Keeps only the part before the first hyphen, so "12345-6789" becomes
                            // "12345" and a code without a hyphen is unchanged. A null PostalCode
                            // throws and ends in the catch.
                            tempAddress.PostalCode = propertyAddress.Address.PostalCode.ToString().Split('-')[0];
                            tempAddress.State = propertyAddress.Address.State;
                            tempAddress.City = propertyAddress.Address.City;
                            tempAddress.PlusFour = propertyAddress.Address.PlusFour;
                            // Built as line1, city and state separated by comma-space, then a
                            // space, a hyphen and the postal code, for example "L1, C, ST -12345".
                            tempAddress.DisplayAddress = tempAddress.AddressLine1 + ", " + tempAddress.City + ", " + tempAddress.State + " -" + tempAddress.PostalCode;
                            // Only addresses that were fully mapped reach the collection, since
                            // any throw above skips straight to the catch.
                            propertyAddressResponse.Add(tempAddress);
                        }
                    }
                }
                else
                {
                    // A service-reported error still returns Success status, with a null
                    // collection and the error text in the tuple's string.
                    return new ServiceResponse<(ObservableCollection<PropertyAddress>, string)>(ServiceStatus.Success, "", "", null, 0, 0,
                        (null, res.ErrorString), null, ServiceErrorType.None, "");
                }

                // On success the error slot is null. Zero results give an empty collection.
                return new ServiceResponse<(ObservableCollection<PropertyAddress>, string)>(ServiceStatus.Success, "", "", null, 0, 0, (propertyAddressResponse, null), null, ServiceErrorType.None, "");
            }
            catch (Exception e)
            {
                // Even exceptions return Success status, with the full exception text (type,
                // message and stack trace) in the tuple's string. Callers must check that slot
                // rather than the status.
                return new ServiceResponse<(ObservableCollection<PropertyAddress>, string)>(ServiceStatus.Success, "", "", null, 0, 0, (null, e.ToString()), null, ServiceErrorType.None, "");
            }
            
        }

        /// <summary>
        /// Method to get property tax 
        /// </summary>
        /// <param name="propertyAddress">Property address</param>
        /// <param name="userId">User id</param>
        /// <param name="stateCode">State code</param>
        /// <param name="deviceType">Device type</param>
        /// <param name="deviceDensity">Device density</param>
        /// <param name="companyCode">Company code</param>
        /// <param name="UserCode">User code</param>
        public async Task<ServiceResponse<(ResPropertyTax, Renvetor.ElneLia.Mobile.Models.Models.Error)>> GetPropertyTax(string propertyAddress, string userId,string stateCode, string deviceType, string deviceDensity, string companyCode,string UserCode)
        {
            try
            {
                Dictionary<string, string> header = RequestHeaderCreator.GetWebApiClientHeader();
                // The body sends the user id as TransmissionReference, asks for the "TAX" columns,
                // and declares one record.
                RequestInfo<ReqPropertyTax> _propertyTaxRequest = new RequestInfo<ReqPropertyTax>()
                {
                    Message = new RequestMessege<ReqPropertyTax>()
                    {
                        Header = RequestHeaderCreator.GetRequestHeader(deviceType, deviceDensity, Guid.Empty,companyCode,UserCode,userId),
                        Body = new ReqPropertyTax()
                        {
                            TransmissionReference = userId,
                            Columns = "TAX",
                            TotalRecords = "1",
                            Records = new List<ReqRecords>()
                            {
                                new ReqRecords()
                                {
                                    // RecordID "1" matches TotalRecords "1" above. Only FreeForm
                                    // and State carry caller data, and the other keys are sent as
                                    // empty strings.
                                    RecordID = "1",
                                    AddressKey = string.Empty,
                                    FIPS = string.Empty,
                                    APN = string.Empty,
                                    Account = string.Empty,
                                    MAK = string.Empty,
                                    FreeForm = propertyAddress,
                                    State = stateCode,
                                }
                            }
                        }
                    }
                };
                // The tax request goes through the Web API as a POST to "GetPropertyTax", not
                // through the direct HttpClient used for addresses.
                ServiceResponse<string> response = await _restClient.ExecuteAsync<string, RequestInfo<ReqPropertyTax>>(HttpVerb.POST, _propertyTaxRequest, operationName: "GetPropertyTax", header: header, baseUrl: AppSettings.ApiEndpoint ?? "");
                // An OK status and non-empty content are required before the reply is examined.
                if (response.IsOK() && !string.IsNullOrEmpty(response.StringData))
                {
                    // Checked on the raw reply. It returns Success with both tuple slots null, so
                    // the message "AppVersionError" is the only thing that marks this case.
                    if (response.StringData.Contains("AppVersionError"))
                        return new ServiceResponse<(ResPropertyTax, Renvetor.ElneLia.Mobile.Models.Models.Error)>(ServiceStatus.Success, "", "AppVersionError", null, 0, 0, (null, null), null, ServiceErrorType.None, "");

                    // Any occurrence of "ERR_001" sends the raw reply through the Error model.
                    // This method reads Message.Body, whereas SendEmail and SendFeedback read
                    // Message.Error from the same wrapper type.
                    if (response.StringData.Contains("ERR_001"))
                    {
                        ResponseInfo<Renvetor.ElneLia.Mobile.Models.Models.Error> _errorResponse =
                           JsonSerializer.Deserialize<ResponseInfo<Renvetor.ElneLia.Mobile.Models.Models.Error>>(response.StringData);
                        // The error object goes in the second slot with Success status.
                        return new ServiceResponse<(ResPropertyTax, Renvetor.ElneLia.Mobile.Models.Models.Error)>(ServiceStatus.Success, message: "", body: (null, _errorResponse.Message.Body));
                    }
                    
                    // Deserialized from the raw text with no quote or backslash cleaning.
                    ResponseInfo<ResPropertyTax> _propertyTaxResponse =
                       JsonSerializer.Deserialize<ResponseInfo<ResPropertyTax>>(response.StringData);
                    // The tax data fills the first slot and the error slot is null.
                    return new ServiceResponse<(ResPropertyTax, Renvetor.ElneLia.Mobile.Models.Models.Error)>(ServiceStatus.Success, message: "", body: (_propertyTaxResponse.Message.Body, null));
                }

                // A non-OK or empty reply returns both slots null with Failure status.
                return new ServiceResponse<(ResPropertyTax, Renvetor.ElneLia.Mobile.Models.Models.Error)>(ServiceStatus.Failure, "", "Problem in retrieving user data", null, 0, 0, (null, null), null, ServiceErrorType.None, "");
            }
            catch (Exception e)
            {
                // The exception's message becomes the message text of the Failure result.
                return new ServiceResponse<(ResPropertyTax, Renvetor.ElneLia.Mobile.Models.Models.Error)>(ServiceStatus.Failure, "", e.Message, null, 0, 0, (null, null), null, ServiceErrorType.None, "");
            }
           
        }

        /// <summary>
        /// Get chat bot configuration
        /// </summary>
        public async Task<string> GetChatBotConfig()
        {
            try
            {
                // Fetched with a GET and no header dictionary. Like GetMelissaToken, this method
                // returns a bare string.
                ServiceResponse<string> response = await _restClient.ExecuteAsync<string>(HttpVerb.GET, operationName: "GetChatBotConfig", baseUrl: AppSettings.ApiEndpoint ?? "");
                // The same null conditions as GetMelissaToken: the reply is not OK, is empty, or
                // has a StatusCode equal to "500".
                if (!(response.IsOK() && !string.IsNullOrEmpty(response.StringData)) || response.StatusCode.Equals("500"))
                {
                    return null;
                }
                else
                {
                    // Backslashes are removed and the text is parsed without trimming the outer
                    // characters.
                    string serviceResponse = response.StringData.Replace("\\", string.Empty);

                    ResponseInfo<ChatBotConfigData> _result =
                        JsonSerializer.Deserialize<ResponseInfo<ChatBotConfigData>>(serviceResponse);

                    // Only ChatBotKey is returned. A null Message or Body throws and the catch
                    // yields null.
                    return _result.Message.Body.ChatBotKey;
                }
            }
            catch (Exception e)
            {
                // Every exception produces null, so callers cannot tell a missing key from a
                // failed call.
                return null;
            }
        }
        #endregion
    }
}
