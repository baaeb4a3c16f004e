/*
 * Sends and verifies one-time passwords for mobile numbers, for invitation-linked flows that carry
 * a caller-supplied access token, and for email sign-up users. Each public method follows the same
 * path: it builds web-client headers, wraps a body and a device/user header in RequestInfo, POSTs
 * it through the injected IRestClient to AppSettings.ApiEndpoint with a named operation, and then
 * sorts the raw string reply. A reply ends as a Failure with a user-facing message, as a Success
 * whose tuple holds a server Error, or as a Success whose tuple holds the parsed body. The two
 * Teams methods set the access token on the shared client before sending, and the other four never
 * touch the token.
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
using System;
using System.Linq;
using System.Text.Json;
using System.Threading.Tasks;

namespace Renvetor.ElneLia.Mobile.Core.Services
{
    using Models = Renvetor.ElneLia.Mobile.Models;

    /// <summary>
    /// Every method returns a ServiceResponse whose Body is a pair (result, Error), and at most one
    /// side of the pair is set. Callers must inspect both Status and Body, because a
    /// server-reported error comes back with Status Success.
    /// </summary>
    public class OtpService : ServiceBase, IOtpService
    {
        /// <summary>
        /// This is the same client instance handed to the base class, so an auth token set here
        /// through SetCurrentAuthToken is set on that shared instance.
        /// </summary>
        private readonly IRestClient _restClient;
        /// <summary>
        /// Settings, client and cache go to ServiceBase, and the client is also kept locally so the
        /// methods below can call ExecuteAsync and SetCurrentAuthToken directly.
        /// </summary>
        public OtpService(IAppSettings _appSettings, IRestClient restClient, IAppCacheService<ClientState> _appCache) : base(_appSettings, restClient, _appCache)
        {
            _restClient = restClient;
        }

        /// <summary>
        /// Requests a one-time password for mobileNumber. On success the tuple is (OtpResponse,
        /// null); on a reply containing "Error" it is (null, Error) with Success status; any other
        /// problem gives Failure with a fixed message.
        /// </summary>
        public async Task<ServiceResponse<(OtpResponse, Models.Models.Error)>> SendOtp(string mobileNumber, string deviceDensity, string deviceType, string userCode, string userId, string companyCode)
        {
            try
            {
                // These are the default web-client headers; the Teams methods pass tenantType here
                // instead.
                var headers = RequestHeaderCreator.GetWebApiClientHeader();
                // The company GUID is always Guid.Empty here, while companyCode, userCode and
                // userId pass through unchanged, even when null.
                var request = new RequestInfo<SendOtpReqBody>
                {
                    Message = new RequestMessege<SendOtpReqBody>
                    {
                        Header = RequestHeaderCreator.GetRequestHeader(deviceType, deviceDensity, Guid.Empty, companyCode, userCode, userId),
                        Body = new SendOtpReqBody
                        {
                            MobileNumber = mobileNumber
                        },

                    },
                };
                // The trailing string "SendOTP" is what tells this call apart from the others in
                // the class, besides the request type and headers. A null ApiEndpoint is sent as
                // an empty string rather than null.
                var response = await _restClient.ExecuteAsync<string, RequestInfo<SendOtpReqBody>>(
                     HttpVerb.POST,
                     request,
                     null,
                     -1,
                     -1,
                     "",
                     null,
                     null,
                     HttpParamMode.Query,
                     AppSettings.ApiEndpoint ?? "",
                     headers,
                     null, false, false, false, null, "SendOTP");

                // The null check must stay first: short-circuiting keeps IsOK() and StringData
                // from being read on a null response. A non-OK status, even one with an error
                // body, collapses into the same fixed message.
                if (response == null || !response.IsOK() || string.IsNullOrEmpty(response.StringData))
                    return new ServiceResponse<(OtpResponse, Models.Models.Error)>(Status: ServiceStatus.Failure, "", Message: $"Problem in sending one time password. Please confirm your mobile phone number and try again.");

                // This is an ordinal, case-sensitive substring test on the whole reply text. Any
                // reply containing "Error" anywhere, including inside a field value, is parsed as
                // an error envelope instead of an OtpResponse.
                if (response.StringData.Contains("Error"))
                {
                    // If the envelope has no Message, the dereference throws, and the catch below
                    // turns that into the generic Failure.
                    var errorResponse = JsonSerializer.Deserialize<ResponseInfo<Models.Models.Error>>(response.StringData);
                    return new ServiceResponse<(OtpResponse, Models.Models.Error)>(Status: ServiceStatus.Success, Message: "", Body: (null, errorResponse.Message.Error));
                }


                // This branch is reached only for non-empty OK replies without "Error". A JSON
                // parse failure here also ends in the catch.
                var result = JsonSerializer.Deserialize<ResponseInfo<OtpResponse>>(response.StringData);
                return new ServiceResponse<(OtpResponse, Models.Models.Error)>(Status: ServiceStatus.Success, Message: "", Body: (result.Message.Body, null));
            }
            catch
            {
                // A bare catch means network errors, JSON errors and null dereferences all surface
                // as the same user-facing text, and the exception detail is discarded.
                return new ServiceResponse<(OtpResponse, Models.Models.Error)>(Status: ServiceStatus.Failure, "", Message: $"Problem in sending one time password. Please confirm your mobile phone number and try again.");
            }
        }


        /// <summary>
        /// Checks otp against mobileNumber, with the same three-way result as SendOtp but with
        /// verify-specific failure text.
        /// </summary>
        public async Task<ServiceResponse<(OtpResponse, Models.Models.Error)>> VerifyOtp(string mobileNumber, string otp, string deviceDensity, string deviceType, string userCode, string userId, string companyCode)
        {
            try
            {
                var headers = RequestHeaderCreator.GetWebApiClientHeader();
                // The body carries both the number and the code. The header uses Guid.Empty for
                // the company, as in SendOtp.
                var request = new RequestInfo<VerifyOtpReqBody>
                {
                    Message = new RequestMessege<VerifyOtpReqBody>
                    {
                        Header = RequestHeaderCreator.GetRequestHeader(deviceType, deviceDensity, Guid.Empty, companyCode, userCode, userId),
                        Body = new VerifyOtpReqBody
                        {
                            MobileNumber = mobileNumber,
                            Otp = otp
                        },

                    },
                };
                // This call is the same as SendOtp except for the request type and the operation
                // name "VerifyOTP".
                var response = await this._restClient.ExecuteAsync<string, RequestInfo<VerifyOtpReqBody>>(
                     HttpVerb.POST,
                     request,
                     null,
                     -1,
                     -1,
                     "",
                     null,
                     null,
                     HttpParamMode.Query,
                     AppSettings.ApiEndpoint ?? "",
                     headers,
                     null, false, false, false, null, "VerifyOTP");

                // A wrong code that the server reports with a non-OK status lands here, and so
                // does a transport failure. Both produce the "not valid" message, so the caller
                // cannot tell them apart.
                if (response == null || !response.IsOK() || string.IsNullOrEmpty(response.StringData))
                    return new ServiceResponse<(OtpResponse, Models.Models.Error)>(Status: ServiceStatus.Failure, "", Message: $"Your 6 digit one time password is not valid, please try again or choose Resend now to receive a new code.");

                // A rejected code reported inside an OK reply follows this path: Success status
                // with the server's Error in the second slot.
                if (response.StringData.Contains("Error"))
                {
                    var errorResponse = JsonSerializer.Deserialize<ResponseInfo<Models.Models.Error>>(response.StringData);
                    return new ServiceResponse<(OtpResponse, Models.Models.Error)>(Status: ServiceStatus.Success, Message: "", Body: (null, errorResponse.Message.Error));
                }


                var result = JsonSerializer.Deserialize<ResponseInfo<OtpResponse>>(response.StringData);
                return new ServiceResponse<(OtpResponse, Models.Models.Error)>(Status: ServiceStatus.Success, Message: "", Body: (result.Message.Body, null));
            }
            catch
            {
                // Exceptions are mapped to the same "not valid" message as a failed reply.
                return new ServiceResponse<(OtpResponse, Models.Models.Error)>(Status: ServiceStatus.Failure, "", Message: $"Your 6 digit one time password is not valid, please try again or choose Resend now to receive a new code.");
            }
        }


        /// <summary>
        /// Sends an OTP to user.Phone in an invitation flow, using accessToken and tenant-specific
        /// headers. Unlike SendOtp, a non-OK reply with a body surfaces the server's
        /// ErrorDescription, and exceptions surface ex.Message.
        /// </summary>
        public async Task<ServiceResponse<(OtpResponse, Models.Models.Error)>> TeamsSendOtp(string invitationId, bool resendOtp, string accessToken, string tenantType, string deviceDensity, string deviceType, User user)
        {
            try
            {
                // The tenantType overload of the header builder is used, so headers differ from
                // the non-Teams methods.
                var headers = RequestHeaderCreator.GetWebApiClientHeader(tenantType);
                var request = new RequestInfo<TeamsSendOtpReqBody>();

                // The first send (resendOtp false) also reports the invitation as "Viewed" through
                // ModalViewed. For example, invitationId "abc" with resendOtp false sends both
                // TeamsOtpInfo and ModalViewed{abc, Viewed}, while resendOtp true sends only
                // TeamsOtpInfo, so a resend does not record a second view.
                if (!resendOtp)
                {
                     request = new RequestInfo<TeamsSendOtpReqBody>
                    {
                        Message = new RequestMessege<TeamsSendOtpReqBody>
                        {
                            Header = RequestHeaderCreator.GetRequestHeader(deviceType, deviceDensity, Guid.Empty, user.CompanyCode, user.UserCode, user.UserId),
                            Body = new TeamsSendOtpReqBody
                            {
                                TeamsOtpInfo = new TeamsSendOtpInfo
                                {
                                    MobileNumber = user.Phone
                                },
                                ModalViewed = new SendModalViewed
                                {
                                    InvitationId = invitationId,
                                    Action = "Viewed"
                                },
                            },

                        },
                    };
                }
                else
                {
                     // The resend body leaves ModalViewed null, and only the mobile number from
                     // user.Phone is sent.
                     request = new RequestInfo<TeamsSendOtpReqBody>
                     {
                         Message = new RequestMessege<TeamsSendOtpReqBody>
                         {
                             Header = RequestHeaderCreator.GetRequestHeader(deviceType, deviceDensity, Guid.Empty, user.CompanyCode, user.UserCode, user.UserId),
                             Body = new TeamsSendOtpReqBody
                             {
                                 TeamsOtpInfo = new TeamsSendOtpInfo
                                 {
                                     MobileNumber = user.Phone
                                 }
                             },

                         },
                     };
                }

                // TokenType is the literal "access_token". The token value comes straight from the
                // caller and is not checked for null or empty.
                var authToken = new AuthToken
                {
                    TokenType = "access_token",
                    AccessToken = accessToken
                };

                // This must happen before ExecuteAsync because it sets the token on the shared
                // client rather than on this request. Any later call made through the same client
                // instance sees the token.
                _restClient.SetCurrentAuthToken(authToken);

                var response = await this._restClient.ExecuteAsync<string, RequestInfo<TeamsSendOtpReqBody>>(
                     HttpVerb.POST,
                     request,
                     null,
                     -1,
                     -1,
                     "",
                     null,
                     null,
                     HttpParamMode.Query,
                     AppSettings.ApiEndpoint ?? "",
                     headers,
                     null, false, false, false, null, "TeamsSendOtp");

                // Unlike SendOtp, a non-OK reply is split by whether a body came back.
                if (response == null || !response.IsOK() || string.IsNullOrEmpty(response.StringData))
                {
                    // Both conditions are rechecked so that a null response or an empty body never
                    // reaches Deserialize, and the generic send message is returned instead.
                    if (response == null || string.IsNullOrEmpty(response.StringData))
                        return new ServiceResponse<(OtpResponse, Models.Models.Error)>(Status: ServiceStatus.Failure, "", Message: $"Problem in sending one time password. Please confirm your mobile phone number and try again.", Body: (null, null));
                    // For example, a non-OK reply whose body is an error envelope yields Failure
                    // with Message set to its ErrorDescription. A body that is not such an
                    // envelope makes Deserialize throw, or leaves Message or Error null, and the
                    // catch then returns that exception's text.
                    var errorResponse = JsonSerializer.Deserialize<ResponseInfo<Models.Models.Error>>(response.StringData);
                    return new ServiceResponse<(OtpResponse, Models.Models.Error)>(Status: ServiceStatus.Failure, "", Message: $"{errorResponse.Message.Error.ErrorDescription}", Body: (null, null));
                }


                // Reached only for OK, non-empty replies, with the same substring rule as SendOtp.
                if (response.StringData.Contains("Error"))
                {
                    var errorResponse = JsonSerializer.Deserialize<ResponseInfo<Models.Models.Error>>(response.StringData);
                    return new ServiceResponse<(OtpResponse, Models.Models.Error)>(Status: ServiceStatus.Success, Message: "", Body: (null, errorResponse.Message.Error));
                }


                var result = JsonSerializer.Deserialize<ResponseInfo<OtpResponse>>(response.StringData);
                return new ServiceResponse<(OtpResponse, Models.Models.Error)>(Status: ServiceStatus.Success, Message: "", Body: (result.Message.Body, null));
            }
            catch (Exception ex)
            {
                // The exception's own message is passed to the caller verbatim, not a fixed
                // phrase, so any text shown to the user depends on the exception type.
                return new ServiceResponse<(OtpResponse, Models.Models.Error)>(Status: ServiceStatus.Failure, "", Message: $"{ex.Message}");
            }
        }


        /// <summary>
        /// Asks the server to email an OTP for newUser, sending the whole User object as UserInfo
        /// with OperationName "EmailOtp". It returns (SendEmailOtpResponse, Error) using the same
        /// three-way rules.
        /// </summary>
        public async Task<ServiceResponse<(SendEmailOtpResponse, Models.Models.Error)>> SendEmailOtp(string deviceDensity, string deviceType, User newUser)
        {
            try
            {
                // The header builder receives Guid.Empty, an empty company code and null user code
                // and id, because the user is identified only through the body.
                var header = RequestHeaderCreator.GetWebApiClientHeader();
                var request = new RequestInfo<SendEmailOtpReqBody>
                {
                    Message = new RequestMessege<SendEmailOtpReqBody>
                    {
                        Header = RequestHeaderCreator.GetRequestHeader(deviceType, deviceDensity, Guid.Empty, string.Empty, null, null),
                        Body = new SendEmailOtpReqBody
                        {
                            OperationName = "EmailOtp",
                            UserInfo = newUser
                        },

                    }
                };
                // The operation name here is "GenerateEmailOtp", while the body's OperationName is
                // "EmailOtp". The two strings are separate values and are not interchangeable.
                var response = await _restClient.ExecuteAsync<string, RequestInfo<SendEmailOtpReqBody>>(
                     HttpVerb.POST,
                     request,
                     null,
                     -1,
                     -1,
                     "",
                     null,
                     null,
                     HttpParamMode.Query,
                     AppSettings.ApiEndpoint ?? "",
                     header,
                     null,
                     false,
                     false,
                     false,
                     null,
                     "GenerateEmailOtp");

                // The failure text mentions a mobile phone number even though this flow targets
                // email.
                if (response == null || !response.IsOK() || string.IsNullOrEmpty(response.StringData))
                    return new ServiceResponse<(SendEmailOtpResponse, Models.Models.Error)>(Status: ServiceStatus.Failure, "", Message: $"Problem in sending one time password. Please confirm your mobile phone number and try again.");

                // Error envelopes in an OK reply become Success with (null, Error), matching the
                // other methods.
                if (response.StringData.Contains("Error"))
                {
                    var errorResponse = JsonSerializer.Deserialize<ResponseInfo<Models.Models.Error>>(response.StringData);
                    return new ServiceResponse<(SendEmailOtpResponse, Models.Models.Error)>(Status: ServiceStatus.Success, Message: "", Body: (null, errorResponse.Message.Error));
                }

                // On success the body is a SendEmailOtpResponse, which VerifyEmailOtp also
                // returns.
                var successResponse = JsonSerializer.Deserialize<ResponseInfo<SendEmailOtpResponse>>(response.StringData);
                return new ServiceResponse<(SendEmailOtpResponse, Models.Models.Error)>(Status: ServiceStatus.Success, Message: "", Body: (successResponse.Message.Body, null));
            }
            catch (Exception ex)
            {
                // As in the Teams methods, the caller receives ex.Message rather than a fixed
                // phrase.
                return new ServiceResponse<(SendEmailOtpResponse, Models.Models.Error)>(Status: ServiceStatus.Failure, "", Message: $"{ex.Message}");
            }
        }

        /// <summary>
        /// Verifies an invitation OTP and marks the invitation "Accepted" for user.UserId in the
        /// same request, so a successful verify and the acceptance are sent together.
        /// </summary>
        public async Task<ServiceResponse<(TeamsOtpResponse, Models.Models.Error)>> TeamsVerifyOtp(string otp, string invitationId, string accessToken, string tenantType, string deviceDensity, string deviceType, User user)
        {
            try
            {
                // Tenant-specific headers are used, as in TeamsSendOtp.
                var headers = RequestHeaderCreator.GetWebApiClientHeader(tenantType);
                // ModalViewed is always included here, unlike in TeamsSendOtp, and it carries
                // UserId in addition to the invitation id and action.
                var request = new RequestInfo<TeamsVerifyOtpReqBody>
                {
                    Message = new RequestMessege<TeamsVerifyOtpReqBody>
                    {
                        Header = RequestHeaderCreator.GetRequestHeader(deviceType, deviceDensity, Guid.Empty, user.CompanyCode, user.UserCode, user.UserId),
                        Body = new TeamsVerifyOtpReqBody
                        {

                            TeamsOtpInfo = new TeamsVerifyOtpInfo
                            {
                                MobileNumber = user.Phone,
                                Otp = otp
                            },
                            ModalViewed = new VerifyModalViewed
                            {
                                InvitationId = invitationId,
                                Action = "Accepted",
                                UserId = user.UserId
                            },
                        },

                    },
                };

                // The token is built the same way as in TeamsSendOtp.
                var authToken = new AuthToken
                {
                    TokenType = "access_token",
                    AccessToken = accessToken
                };

                // The token is set on the shared client before ExecuteAsync, for the same reason
                // as in TeamsSendOtp.
                _restClient.SetCurrentAuthToken(authToken);

                var response = await this._restClient.ExecuteAsync<string, RequestInfo<TeamsVerifyOtpReqBody>>(
                     HttpVerb.POST,
                     request,
                     null,
                     -1,
                     -1,
                     "",
                     null,
                     null,
                     HttpParamMode.Query,
                     AppSettings.ApiEndpoint ?? "",
                     headers,
                     null, false, false, false, null, "TeamsVerifyOtp");

                // The non-OK handling matches TeamsSendOtp, but the failure here leaves Body at
                // its default rather than setting it explicitly.
                if (response == null || !response.IsOK() || string.IsNullOrEmpty(response.StringData))
                {
                    if (response == null || string.IsNullOrEmpty(response.StringData))
                        return new ServiceResponse<(TeamsOtpResponse, Models.Models.Error)>(Status: ServiceStatus.Failure, "", Message: $"Your 6 digit one time password is not valid, please try again or choose Resend now to receive a new code.");
                    // An unparseable body or a missing Error throws inside this branch, and the
                    // catch then returns Failure with the exception text.
                    var errorResponse = JsonSerializer.Deserialize<ResponseInfo<Models.Models.Error>>(response.StringData);
                    return new ServiceResponse<(TeamsOtpResponse, Models.Models.Error)>(Status: ServiceStatus.Failure, "", Message: $"{errorResponse.Message.Error.ErrorDescription}");
                }

                if (response.StringData.Contains("Error"))
                {
                    var errorResponse = JsonSerializer.Deserialize<ResponseInfo<Models.Models.Error>>(response.StringData);
                    // A rejected code in an OK reply gives Success status with (null, Error).
                    return new ServiceResponse<(TeamsOtpResponse, Models.Models.Error)>(Status: ServiceStatus.Success, Message: "", Body: (null, errorResponse.Message.Error));
                }


                var result = JsonSerializer.Deserialize<ResponseInfo<TeamsOtpResponse>>(response.StringData);
                return new ServiceResponse<(TeamsOtpResponse, Models.Models.Error)>(Status: ServiceStatus.Success, Message: "", Body: (result.Message.Body, null));
            }
            catch (Exception ex)
            {
                // Body is set explicitly to (null, null), so the caller sees an empty pair
                // together with Failure and ex.Message.
                return new ServiceResponse<(TeamsOtpResponse, Models.Models.Error)>(Status: ServiceStatus.Failure, "", Message: $"{ex.Message}", Body: (null, null));
            }
        }
        /// <summary>
        /// Verifies an email OTP for newUser. The parameter order is deviceType then deviceDensity,
        /// the reverse of SendEmailOtp, so callers must take care with argument order.
        /// </summary>
        public async Task<ServiceResponse<(SendEmailOtpResponse, Models.Models.Error)>> VerifyEmailOtp(string deviceType, string deviceDensity, User newUser, string otp)
        {
            try
            {
                var headers = RequestHeaderCreator.GetWebApiClientHeader();
                // This is the only method that passes the user's own CompanyGUID and identifiers
                // in the header; the others use Guid.Empty.
                var request = new RequestInfo<VerifyEmailOtpReqBody>
                {
                    Message = new RequestMessege<VerifyEmailOtpReqBody>
                    {
                        Header = RequestHeaderCreator.GetRequestHeader(deviceType, deviceDensity, newUser.CompanyGUID, newUser.CompanyCode, newUser.UserCode, newUser.UserId),
                        Body = new VerifyEmailOtpReqBody
                        {

                            UserInfo = newUser,
                            Otp = otp
                        },

                    }
                };
                // The operation name "VerifyEmailOtp" pairs with "GenerateEmailOtp" in
                // SendEmailOtp.
                var response = await _restClient.ExecuteAsync<string, RequestInfo<VerifyEmailOtpReqBody>>(
                     HttpVerb.POST,
                     request,
                     null,
                     -1,
                     -1,
                     "",
                     null,
                     null,
                     HttpParamMode.Query,
                     AppSettings.ApiEndpoint ?? "",
                     headers,
                     null,
                     false,
                     false,
                     false,
                     null,
                     "VerifyEmailOtp");

                // Any non-OK reply or empty body becomes the fixed "not valid" message, even when
                // the server sent an error body.
                if (response == null || !response.IsOK() || string.IsNullOrEmpty(response.StringData))
                    return new ServiceResponse<(SendEmailOtpResponse, Models.Models.Error)>(Status: ServiceStatus.Failure, "", Message: $"Your 6 digit one time password is not valid, please try again or choose Resend now to receive a new code.");

                // Error envelopes in an OK reply come back as Success with (null, Error).
                if (response.StringData.Contains("Error"))
                {
                    var errorResponse = JsonSerializer.Deserialize<ResponseInfo<Models.Models.Error>>(response.StringData);
                    return new ServiceResponse<(SendEmailOtpResponse, Models.Models.Error)>(Status: ServiceStatus.Success, Message: "", Body: (null, errorResponse.Message.Error));
                }


                var result = JsonSerializer.Deserialize<ResponseInfo<SendEmailOtpResponse>>(response.StringData);
                return new ServiceResponse<(SendEmailOtpResponse, Models.Models.Error)>(Status: ServiceStatus.Success, Message: "", Body: (result.Message.Body, null));
            }
            catch
            {
                // A bare catch maps every exception to the fixed "not valid" message, unlike
                // SendEmailOtp, which returns ex.Message.
                return new ServiceResponse<(SendEmailOtpResponse, Models.Models.Error)>(Status: ServiceStatus.Failure, "", Message: $"Your 6 digit one time password is not valid, please try again or choose Resend now to receive a new code.");
            }
        }
    }
}
