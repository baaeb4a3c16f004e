/*
 * Wraps each team-invitation call of the remote API in one async method that builds a RequestInfo
 * envelope, sets the caller's access token on the shared REST client and POSTs the envelope to
 * AppSettings.ApiEndpoint. Every method then sorts the raw text reply in the same fixed order: a
 * 401 or 403 status, a non-OK or empty reply, a body containing "AppVersionError", a body
 * containing "Error", and finally a success body. Results come back as a ServiceResponse whose
 * data is a (payload, Error) tuple with at most one side filled in. All work sits inside
 * try/catch, so any exception, including failed JSON parsing, becomes an InvalidOrNoNetwork
 * response carrying the same text as that method's non-OK branch.
 */
using System;
using System.Threading.Tasks;
using Renvetor.ElneLia.Mobile.Core.Helpers;
using Renvetor.ELLETEC.Core;
using Renvetor.ELLETEC.RestClient.Helpers;
using Renvetor.ElneLia.Mobile.Core.Interfaces;
using Renvetor.ElneLia.Mobile.Core.Services.Infrastructure;
using Renvetor.ElneLia.Mobile.Models;
using Renvetor.ELLETEC.RestClient.Interfaces;
using Renvetor.ELLETEC.RestClient.Models;
using Renvetor.ELLETEC.RestClient.Infrastructure;
using System.Collections.Generic;
using System.Text.Json;
using Renvetor.ElneLia.Mobile.Core.Services.Interfaces;
using Renvetor.ElneLia.Mobile.Core.Services.Response;
using Renvetor.ElneLia.Mobile.Core.Services.Request;
using Renvetor.ElneLia.Mobile.Models.Models;
using Renvetor.ELLETEC.Core.Model;
using System.Text.RegularExpressions;

namespace Renvetor.ElneLia.Mobile.Core.Services
{
    /// <summary>
    /// Holds no per-call state of its own; the only field is the REST client, and every method
    /// overwrites that client's current auth token before sending.
    /// </summary>
    public class TeamsService : ServiceBase, ITeamsService
    {
        /// <summary>
        /// Kept in addition to the copy handed to ServiceBase so these methods can call
        /// SetCurrentAuthToken and ExecuteAsync directly. The token lives on this shared client, so
        /// it has to be set right before each request.
        /// </summary>
        private readonly IRestClient _restClient;

        /// <summary>
        /// Passes all three dependencies to ServiceBase and stores restClient a second time for
        /// local use. The underscore-prefixed names are ordinary parameters, not fields.
        /// </summary>
        public TeamsService(IAppSettings _appSettings, IRestClient restClient, IAppCacheService<ClientState> _appCache) : base(_appSettings, restClient, _appCache)
        {
            _restClient = restClient;
        }

        /// <summary>
        /// Sends invites to the Agents in the team
        /// </summary>
        /// <param name="teamsInviteRequest"></param>
        /// <param name="deviceDensity"></param>
        /// <param name="deviceType"></param>
        /// <param name="user"></param>
        /// <param name="accessToken"></param>
        /// <param name="tenantType"></param>
        /// <returns></returns>
        public async Task<ServiceResponse<(TeamsInviteResponse, Error)>> TeamAgentInvite(TeamsInviteRequest teamsInviteRequest, string deviceDensity, string deviceType, User user, string accessToken, string tenantType)
        {
            try
            {
                // Header set chosen by tenantType. It is built inside the try, so a failure here
                // also ends as the generic InvalidOrNoNetwork response rather than an exception.
                var webheaders = RequestHeaderCreator.GetWebApiClientHeader(tenantType);

                // The envelope pairs a standard header, built from the device values and the
                // user's company, user code and id, with the caller's request as body. Guid.Empty
                // fills the Guid slot in every method of this class. A null user throws
                // NullReferenceException here, and the catch turns that into the generic failure.
                RequestInfo<TeamsInviteRequest> reqInfo = new RequestInfo<TeamsInviteRequest>
                {
                    Message = new RequestMessege<TeamsInviteRequest>
                    {
                        Header = Helpers.RequestHeaderCreator.GetRequestHeader(deviceType, deviceDensity, Guid.Empty, user.CompanyCode, user.UserCode, user.UserId),
                        Body = teamsInviteRequest
                    }
                };

                // The token type is the literal "access_token" and the value is passed through
                // unchanged. Nothing here checks for a null or empty token, so a bad one surfaces
                // only through the 401/403 branch below.
                AuthToken authToken = new AuthToken()
                {
                    TokenType = "access_token",
                    AccessToken = accessToken
                };

                // Must run before ExecuteAsync, because the request uses whatever token is
                // currently set on the shared client.
                _restClient.SetCurrentAuthToken(authToken);
                // POSTs the envelope in the body to AppSettings.ApiEndpoint, or to an empty string
                // when that setting is null. The reply is requested as raw text so it can be
                // inspected before picking a type to deserialize into. Every method here passes
                // the same arguments except the envelope and this final name, which differs in
                // each.
                ServiceResponse<string> teamAgentInviteResponseData = await _restClient.ExecuteAsync<string, RequestInfo<TeamsInviteRequest>>(HttpVerb.POST, reqInfo, null, -1, -1, "", null, null, HttpParamMode.Body, AppSettings.ApiEndpoint ?? "", webheaders, null, false, false, false, null, "TeamAgentInvite");


                // Authorization failures are tested before IsOK so they get the distinct
                // "TokenExpired" text instead of the generic one. The status is still
                // InvalidOrNoNetwork, so callers must read the text to tell the two cases apart.
                if (teamAgentInviteResponseData.StatusCode == 401 || teamAgentInviteResponseData.StatusCode == 403)
                {
                    return new ServiceResponse<(TeamsInviteResponse, Error)>(ServiceStatus.InvalidOrNoNetwork,"","TokenExpired");
                }

                // Any other non-OK status, or an OK reply with a null or empty body, ends here.
                // The empty check also guards the Contains calls below, which would throw on null.
                if (!teamAgentInviteResponseData.IsOK() || string.IsNullOrEmpty(teamAgentInviteResponseData.StringData))
                {
                    return new ServiceResponse<(TeamsInviteResponse, Error)>(ServiceStatus.InvalidOrNoNetwork, "", "Problem in sending invite(s)");
                }

                // Must come before the plain "Error" test, because "AppVersionError" itself
                // contains "Error"; if the two were swapped, an app-version reply would be parsed
                // as an Error envelope. The status is OK and the tuple stays at its default, so
                // the text is the only signal.
                if (teamAgentInviteResponseData.StringData.Contains("AppVersionError"))
                {
                    return new ServiceResponse<(TeamsInviteResponse, Error)>(ServiceStatus.OK, "", "AppVersionError");
                }

                // A case-sensitive substring test on the whole raw body. The word appearing
                // anywhere in the JSON, including inside a property name or value, sends the reply
                // down this branch.
                if (teamAgentInviteResponseData.StringData.Contains("Error"))
                {
                    // Reads the error from Message.Error of the envelope. If the body has no
                    // Message object, the dereference throws and the catch returns the generic
                    // failure instead.
                    var errorData = JsonSerializer.Deserialize<ResponseInfo<Error>>(teamAgentInviteResponseData.StringData);
                    return new ServiceResponse<(TeamsInviteResponse, Error)>(ServiceStatus.OK, "", "", null, 0, 0, (null, errorData.Message.Error));
                }

                // On the success path the payload is the envelope's Message.Body. It travels as
                // the first tuple item, with a null Error and status OK.
                var response = JsonSerializer.Deserialize<ResponseInfo<TeamsInviteResponse>>(teamAgentInviteResponseData.StringData);
                return new ServiceResponse<(TeamsInviteResponse, Error)>(ServiceStatus.OK, "", "", null, 0, 0, (response.Message.Body, null));

            }
            catch (Exception ex)
            {
                // The exception is not inspected. Deserialization errors, null dereferences and
                // transport faults all collapse into the same text as the non-OK branch.
                return new ServiceResponse<(TeamsInviteResponse, Error)>(ServiceStatus.InvalidOrNoNetwork, "", "Problem in sending invite(s)");
            }
        }

        /// <summary>
        /// Re-sends an invite to an Agent in the team
        /// </summary>
        /// <param name="teamsReInviteRequest"></param>
        /// <param name="deviceDensity"></param>
        /// <param name="deviceType"></param>
        /// <param name="user"></param>
        /// <param name="accessToken"></param>
        /// <param name="tenantType"></param>
        /// <returns></returns>
        public async Task<ServiceResponse<(TeamsInviteResponse, Error)>> TeamAgentReInvite(TeamsInviteRequest teamsReInviteRequest, string deviceDensity, string deviceType, User user, string accessToken, string tenantType)
        {
            // Follows the same pipeline as TeamAgentInvite and even takes the same
            // TeamsInviteRequest type. Only the operation name and the failure text, "Problem in
            // re-sending invite", differ.
            try
            {
                var webheaders = RequestHeaderCreator.GetWebApiClientHeader(tenantType);

                RequestInfo<TeamsInviteRequest> reqInfo = new RequestInfo<TeamsInviteRequest>
                {
                    Message = new RequestMessege<TeamsInviteRequest>
                    {
                        Header = Helpers.RequestHeaderCreator.GetRequestHeader(deviceType, deviceDensity, Guid.Empty, user.CompanyCode, user.UserCode, user.UserId),
                        Body = teamsReInviteRequest
                    }
                };

                AuthToken authToken = new AuthToken()
                {
                    TokenType = "access_token",
                    AccessToken = accessToken
                };

                _restClient.SetCurrentAuthToken(authToken);
                // The trailing "TeamAgentReInvite" name is the only call argument that separates
                // this request from a first invite. The token must already be set by the line
                // above.
                ServiceResponse<string> teamAgentReInviteResponseData = await _restClient.ExecuteAsync<string, RequestInfo<TeamsInviteRequest>>(HttpVerb.POST, reqInfo, null, -1, -1, "", null, null, HttpParamMode.Body, AppSettings.ApiEndpoint ?? "", webheaders, null, false, false, false, null, "TeamAgentReInvite");


                if (teamAgentReInviteResponseData.StatusCode == 401 || teamAgentReInviteResponseData.StatusCode == 403)
                {
                    return new ServiceResponse<(TeamsInviteResponse, Error)>(ServiceStatus.InvalidOrNoNetwork, "", "TokenExpired");
                }

                // A non-OK or empty reply and any exception below both yield InvalidOrNoNetwork
                // with "Problem in re-sending invite".
                if (!teamAgentReInviteResponseData.IsOK() || string.IsNullOrEmpty(teamAgentReInviteResponseData.StringData))
                {
                    return new ServiceResponse<(TeamsInviteResponse, Error)>(ServiceStatus.InvalidOrNoNetwork, "", "Problem in re-sending invite");
                }

                // Tested ahead of the broader "Error" check for the same reason as in
                // TeamAgentInvite.
                if (teamAgentReInviteResponseData.StringData.Contains("AppVersionError"))
                {
                    return new ServiceResponse<(TeamsInviteResponse, Error)>(ServiceStatus.OK, "", "AppVersionError");
                }

                if (teamAgentReInviteResponseData.StringData.Contains("Error"))
                {
                    var errorData = JsonSerializer.Deserialize<ResponseInfo<Error>>(teamAgentReInviteResponseData.StringData);
                    return new ServiceResponse<(TeamsInviteResponse, Error)>(ServiceStatus.OK, "", "", null, 0, 0, (null, errorData.Message.Error));
                }

                var response = JsonSerializer.Deserialize<ResponseInfo<TeamsInviteResponse>>(teamAgentReInviteResponseData.StringData);
                return new ServiceResponse<(TeamsInviteResponse, Error)>(ServiceStatus.OK, "", "", null, 0, 0, (response.Message.Body, null));

            }
            catch (Exception ex)
            {
                return new ServiceResponse<(TeamsInviteResponse, Error)>(ServiceStatus.InvalidOrNoNetwork, "", "Problem in re-sending invite");
            }
        }


        /// <summary>
        /// Gets the Counters for Sent, Received, Accepted Invites
        /// </summary>
        /// <param name="teamsDashboardInfoRequest"></param>
        /// <param name="deviceDensity"></param>
        /// <param name="deviceType"></param>
        /// <param name="user"></param>
        /// <param name="accessToken"></param>
        /// <param name="tenantType"></param>
        /// <returns></returns>
        public async Task<ServiceResponse<(TeamsDashboardInfoResponse, Error)>> TeamsDashboardInfo(TeamsDashboardInfoRequest teamsDashboardInfoRequest, string deviceDensity, string deviceType, User user, string accessToken, string tenantType)
        {
            // Uses the same token handling and reply classification order as the invite methods,
            // with TeamsDashboardInfoRequest as body and TeamsDashboardInfoResponse as payload
            // type.
            try
            {
                var webheaders = RequestHeaderCreator.GetWebApiClientHeader(tenantType);

                RequestInfo<TeamsDashboardInfoRequest> reqInfo = new RequestInfo<TeamsDashboardInfoRequest>
                {
                    Message = new RequestMessege<TeamsDashboardInfoRequest>
                    {
                        Header = Helpers.RequestHeaderCreator.GetRequestHeader(deviceType, deviceDensity, Guid.Empty, user.CompanyCode, user.UserCode, user.UserId),
                        Body = teamsDashboardInfoRequest
                    }
                };

                AuthToken authToken = new AuthToken()
                {
                    TokenType = "access_token",
                    AccessToken = accessToken
                };

                _restClient.SetCurrentAuthToken(authToken);
                // Sent under the name "TeamsDashboardInfo".
                ServiceResponse<string> teamsDashboardInfoResponseData = await _restClient.ExecuteAsync<string, RequestInfo<TeamsDashboardInfoRequest>>(HttpVerb.POST, reqInfo, null, -1, -1, "", null, null, HttpParamMode.Body, AppSettings.ApiEndpoint ?? "", webheaders, null, false, false, false, null, "TeamsDashboardInfo");


                if (teamsDashboardInfoResponseData.StatusCode == 401 || teamsDashboardInfoResponseData.StatusCode == 403)
                {
                    return new ServiceResponse<(TeamsDashboardInfoResponse, Error)>(ServiceStatus.InvalidOrNoNetwork, "", "TokenExpired");
                }

                if (!teamsDashboardInfoResponseData.IsOK() || string.IsNullOrEmpty(teamsDashboardInfoResponseData.StringData))
                {
                    return new ServiceResponse<(TeamsDashboardInfoResponse, Error)>(ServiceStatus.InvalidOrNoNetwork, "", "Problem in retrieving agent's invite(s)");
                }

                if (teamsDashboardInfoResponseData.StringData.Contains("AppVersionError"))
                {
                    return new ServiceResponse<(TeamsDashboardInfoResponse, Error)>(ServiceStatus.OK, "", "AppVersionError");
                }

                // Server-reported errors keep status OK and put the Error in the second tuple
                // item, so an OK status alone does not mean a payload is present.
                if (teamsDashboardInfoResponseData.StringData.Contains("Error"))
                {
                    var errorData = JsonSerializer.Deserialize<ResponseInfo<Error>>(teamsDashboardInfoResponseData.StringData);
                    return new ServiceResponse<(TeamsDashboardInfoResponse, Error)>(ServiceStatus.OK, "", "", null, 0, 0, (null, errorData.Message.Error));
                }

                // A body that parses but has a null Message throws on .Body, and that is reported
                // as the generic retrieval failure.
                var response = JsonSerializer.Deserialize<ResponseInfo<TeamsDashboardInfoResponse>>(teamsDashboardInfoResponseData.StringData);
                return new ServiceResponse<(TeamsDashboardInfoResponse, Error)>(ServiceStatus.OK, "", "", null, 0, 0, (response.Message.Body, null));

            }
            catch (Exception ex)
            {
                return new ServiceResponse<(TeamsDashboardInfoResponse, Error)>(ServiceStatus.InvalidOrNoNetwork, "", "Problem in retrieving agent's invite(s)");
            }
        }

        /// <summary>
        /// Gets the pending invites
        /// </summary>
        /// <param name="status"></param>
        /// <param name="period"></param>
        /// <param name="isShared"></param>
        /// <param name="accessToken"></param>
        /// <param name="tenantType"></param>
        /// <param name="user"></param>
        /// <returns></returns>
        public async Task<ServiceResponse<(object, Error)>> GetTeamsPendingInviteList(string status, string period, bool isShared, string accessToken, string tenantType, User user)
        {
            // Unlike its siblings, this method builds the request body itself and returns no typed
            // payload.
            try
            {
                var webheaders = RequestHeaderCreator.GetWebApiClientHeader(tenantType);
                // Device type and density come from user.DeviceInfo rather than from parameters,
                // so a null DeviceInfo throws during header building and ends in the catch. The
                // body uses the user's phone as MobileNumber, passes status and period through as
                // text filters, sets isShared as given and leaves SharedFilesRequestData null.
                var reqInfo = new RequestInfo<CombinedFileCardListReqBody>
                {
                    Message = new RequestMessege<CombinedFileCardListReqBody>
                    {
                        Header = Helpers.RequestHeaderCreator.GetRequestHeader(user.DeviceInfo.DeviceType, user.DeviceInfo.DeviceDensity, Guid.Empty, user.CompanyCode, user.UserCode, user.UserId),
                        Body = new CombinedFileCardListReqBody
                        {
                            MobileNumber = user.Phone,
                            Status = status,
                            DateFilter = period,
                            IsShared = isShared,
                            SharedFilesRequestData = null
                        }
                    }
                };
                AuthToken authToken = new AuthToken()
                {
                    TokenType = "access_token",
                    AccessToken = accessToken
                };

                _restClient.SetCurrentAuthToken(authToken);
                // Sent as "TeamsPendingInvites".
                ServiceResponse<string> response = await _restClient.ExecuteAsync<string, RequestInfo<CombinedFileCardListReqBody>>(HttpVerb.POST, reqInfo, null, -1, -1, "", null, null, HttpParamMode.Body, AppSettings.ApiEndpoint ?? "", webheaders, null, false, false, false, null, "TeamsPendingInvites");


                if (response.StatusCode == 401 || response.StatusCode == 403)
                {
                    return new ServiceResponse<(object, Error)>(ServiceStatus.InvalidOrNoNetwork, "", "TokenExpired");
                }

                if (!response.IsOK() || string.IsNullOrEmpty(response.StringData))
                {
                    // This failure text is reused unchanged by the invitee and invitor action
                    // methods below.
                    return new ServiceResponse<(object, Error)>(ServiceStatus.InvalidOrNoNetwork, "", "Problem in retrieving File");
                }

                if (response.StringData.Contains("AppVersionError"))
                {
                    return new ServiceResponse<(object, Error)>(ServiceStatus.OK, "", "AppVersionError");
                }

                // The only branch here that deserializes anything. The success path below parses
                // nothing.
                if (response.StringData.Contains("Error"))
                {
                    var errorData = JsonSerializer.Deserialize<ResponseInfo<Error>>(response.StringData);
                    return new ServiceResponse<(object, Error)>(ServiceStatus.OK, "", "", null, 0, 0, (null, errorData.Message.Error));
                }
                // Success returns the whole reply string, envelope included, boxed as object. The
                // caller must parse it and unwrap Message itself.
                return new ServiceResponse<(object, Error)>(ServiceStatus.OK, "", "", null, 0, 0, (response.StringData, null));

            }
            catch (Exception ex)
            {
                return new ServiceResponse<(object, Error)>(ServiceStatus.InvalidOrNoNetwork, "", "Problem in retrieving File");
            }
        }

        /// <summary>
        /// Handles Invitee accept/decline Invite from the App
        /// </summary>
        /// <param name="invitationId"></param>
        /// <param name="action"></param>
        /// <param name="accessToken"></param>
        /// <param name="tenantType"></param>
        /// <param name="deviceDensity"></param>
        /// <param name="deviceType"></param>
        /// <param name="user"></param>
        /// <returns></returns>
        public async Task<ServiceResponse<(TeamsActionResponse, Error)>> TeamsInviteeAction(string invitationId, string action, string accessToken, string tenantType, string deviceDensity, string deviceType, User user)
        {
            try
            {
                var webheaders = RequestHeaderCreator.GetWebApiClientHeader(tenantType);

                // The body is assembled from the arguments rather than passed in: the invitation
                // id, the action text as given and the caller's own UserId. The action value is
                // not checked here, so any string reaches the server.
                RequestInfo<TeamsInviteeAction> reqInfo = new RequestInfo<TeamsInviteeAction>
                {
                    Message = new RequestMessege<TeamsInviteeAction>
                    {
                        Header = Helpers.RequestHeaderCreator.GetRequestHeader(deviceType, deviceDensity, Guid.Empty, user.CompanyCode, user.UserCode, user.UserId),
                        Body = new TeamsInviteeAction
                        {
                            InvitationId = invitationId,
                            Action = action,
                            UserId = user.UserId
                        }
                    }
                };
                AuthToken authToken = new AuthToken()
                {
                    TokenType = "access_token",
                    AccessToken = accessToken
                };

                _restClient.SetCurrentAuthToken(authToken);
                // Sent as "TeamsInviteeAction". TeamsInvitorAction reuses the same
                // TeamsInviteeAction body type under a different name.
                ServiceResponse<string> response = await _restClient.ExecuteAsync<string, RequestInfo<TeamsInviteeAction>>(HttpVerb.POST, reqInfo, null, -1, -1, "", null, null, HttpParamMode.Body, AppSettings.ApiEndpoint ?? "", webheaders, null, false, false, false, null, "TeamsInviteeAction");


                if (response.StatusCode == 401 || response.StatusCode == 403)
                {
                    return new ServiceResponse<(TeamsActionResponse, Error)>(ServiceStatus.InvalidOrNoNetwork, "", "TokenExpired");
                }

                if (!response.IsOK() || string.IsNullOrEmpty(response.StringData))
                {
                    // Non-OK or empty replies and the catch share this text with
                    // GetTeamsPendingInviteList.
                    return new ServiceResponse<(TeamsActionResponse, Error)>(ServiceStatus.InvalidOrNoNetwork, "", "Problem in retrieving File");
                }

                if (response.StringData.Contains("AppVersionError"))
                {
                    return new ServiceResponse<(TeamsActionResponse, Error)>(ServiceStatus.OK, "", "AppVersionError");
                }

                if (response.StringData.Contains("Error"))
                {
                    var errorData = JsonSerializer.Deserialize<ResponseInfo<Error>>(response.StringData);
                    return new ServiceResponse<(TeamsActionResponse, Error)>(ServiceStatus.OK, "", "", null, 0, 0, (null, errorData.Message.Error));
                }

                // Parsed into TeamsActionResponse, the same result type TeamsInvitorAction
                // returns.
                var responseData = JsonSerializer.Deserialize<ResponseInfo<TeamsActionResponse>>(response.StringData);
                return new ServiceResponse<(TeamsActionResponse, Error)>(ServiceStatus.OK, "", "", null, 0, 0, (responseData.Message.Body, null));
            }
            catch (Exception ex)
            {
                return new ServiceResponse<(TeamsActionResponse, Error)>(ServiceStatus.InvalidOrNoNetwork, "", "Problem in retrieving File");
            }
        }

        /// <summary>
        /// Handles actions taken by invitor (resend/revoke)
        /// </summary>
        /// <param name="reInviteInfo"></param>
        /// <param name="invitationValues"></param>
        /// <param name="inviteeAgentName"></param>
        /// <param name="inviteeAgentEmail"></param>
        /// <param name="isEmailorPhoneChanged"></param>
        /// <param name="action"></param>
        /// <param name="userInfo"></param>
        /// <returns></returns>
        public async Task<ServiceResponse<(TeamsActionResponse, Error)>> TeamsInvitorAction(TeamsInviteRequest reInviteInfo, Dictionary<string, object> invitationValues,string inviteeAgentName,string inviteeAgentEmail,bool isEmailorPhoneChanged, string action, User userInfo)
        {
            // Per-call settings arrive through invitationValues instead of parameters. Both
            // branches read TenantType, DeviceType, DeviceDensity, InvitationId, FullAccess,
            // InviteeAgentMobileNumber and AccessToken, and the revoke branch also reads FileId
            // and Propertyaddress. Keys match with the dictionary's own comparer, so they must be
            // spelled exactly as written. A missing key throws KeyNotFoundException and a value of
            // another boxed type throws InvalidCastException; FileId, for example, must be a boxed
            // int, not a long. Both exceptions land in the catch as the generic failure.
            try
            {
                var webheaders = RequestHeaderCreator.GetWebApiClientHeader((string)invitationValues["TenantType"]); 
                // An empty envelope that both branches below replace before use.
                RequestInfo<TeamsInviteeAction> reqInfo = new RequestInfo<TeamsInviteeAction>();
                // An ordinal, case-sensitive comparison: only the exact text "Revoked" builds the
                // revoke body. Anything else, including "revoked", is sent with the resend body. A
                // null action throws and ends in the catch.
                if (action.Equals("Revoked"))
                {
                    // Removes every run of non-digit characters from the stored mobile number, so
                    // "(555) 123-4567" becomes "5551234567". The result is written back into the
                    // caller's dictionary, so the change is still visible after the call. A null
                    // number throws ArgumentNullException, and a match over the 100 ms timeout
                    // throws RegexMatchTimeoutException; the catch handles both.
                    invitationValues["InviteeAgentMobileNumber"] = Regex.Replace((string)invitationValues["InviteeAgentMobileNumber"], @"[^0-9]+", "", RegexOptions.None, TimeSpan.FromMilliseconds(100));
                    // The revoke body carries the file id, the acting user's full name, the
                    // cleaned number and the property address. It leaves out the invitee name, the
                    // email and the re-invite data.
                    reqInfo = new RequestInfo<TeamsInviteeAction>
                    {
                        Message = new RequestMessege<TeamsInviteeAction>
                        {
                            Header = Helpers.RequestHeaderCreator.GetRequestHeader((string)invitationValues["DeviceType"], (string)invitationValues["DeviceDensity"], Guid.Empty, userInfo.CompanyCode, userInfo.UserCode, userInfo.UserId),
                            Body = new TeamsInviteeAction
                            {
                                InvitationId = (string)invitationValues["InvitationId"],
                                Action = action,
                                UserId = userInfo.UserId,
                                IsFullAccess = (bool)invitationValues["FullAccess"],
                                FileId = (int)invitationValues["FileId"],
                                UserFullName = userInfo.FullName,
                                InviteeAgentMobileNumber = (string)invitationValues["InviteeAgentMobileNumber"],
                                InviteePropertyAddress = (string)invitationValues["Propertyaddress"]
                            }
                        }
                    };
                } else
                {
                    // The resend body carries the invitee name and email from the parameters, the
                    // flag for a changed email or phone, and the whole reInviteInfo request. The
                    // mobile number is sent exactly as stored, without the digit stripping done
                    // for revokes.
                    reqInfo = new RequestInfo<TeamsInviteeAction>
                    {
                        Message = new RequestMessege<TeamsInviteeAction>
                        {
                            Header = Helpers.RequestHeaderCreator.GetRequestHeader((string)invitationValues["DeviceType"], (string)invitationValues["DeviceDensity"], Guid.Empty, userInfo.CompanyCode, userInfo.UserCode, userInfo.UserId),
                            Body = new TeamsInviteeAction
                            {
                                InvitationId = (string)invitationValues["InvitationId"],
                                Action = action,
                                UserId = userInfo.UserId,
                                IsFullAccess = (bool)invitationValues["FullAccess"],
                                InviteeAgentName = inviteeAgentName,
                                InviteeAgentEmail = inviteeAgentEmail,
                                InviteeAgentMobileNumber = (string)invitationValues["InviteeAgentMobileNumber"],
                                IsEmailorPhoneChanged = isEmailorPhoneChanged,
                                ReInviteReqData = reInviteInfo
                            }
                        }
                    };
                }


                // The token comes from the dictionary rather than a parameter. The cast accepts a
                // null value, but a missing key throws before any request is sent.
                AuthToken authToken = new AuthToken()
                {
                    TokenType = "access_token",
                    AccessToken = (string)invitationValues["AccessToken"]
                };

                _restClient.SetCurrentAuthToken(authToken);
                // Sent as "TeamsInvitorAction" with the branch-specific body. From here on, reply
                // handling matches the other methods.
                ServiceResponse<string> response = await _restClient.ExecuteAsync<string, RequestInfo<TeamsInviteeAction>>(HttpVerb.POST, reqInfo, null, -1, -1, "", null, null, HttpParamMode.Body, AppSettings.ApiEndpoint ?? "", webheaders, null, false, false, false, null, "TeamsInvitorAction");


                if (response.StatusCode == 401 || response.StatusCode == 403)
                {
                    return new ServiceResponse<(TeamsActionResponse, Error)>(ServiceStatus.InvalidOrNoNetwork, "", "TokenExpired");
                }

                if (!response.IsOK() || string.IsNullOrEmpty(response.StringData))
                {
                    return new ServiceResponse<(TeamsActionResponse, Error)>(ServiceStatus.InvalidOrNoNetwork, "", "Problem in retrieving File");
                }

                if (response.StringData.Contains("AppVersionError"))
                {
                    return new ServiceResponse<(TeamsActionResponse, Error)>(ServiceStatus.OK, "", "AppVersionError");
                }

                // As elsewhere, this must follow the "AppVersionError" test, whose text also
                // contains "Error".
                if (response.StringData.Contains("Error"))
                {
                    var errorData = JsonSerializer.Deserialize<ResponseInfo<Error>>(response.StringData);
                    return new ServiceResponse<(TeamsActionResponse, Error)>(ServiceStatus.OK, "", "", null, 0, 0, (null, errorData.Message.Error));
                }

                var resp = JsonSerializer.Deserialize<ResponseInfo<TeamsActionResponse>>(response.StringData);
                return new ServiceResponse<(TeamsActionResponse, Error)>(ServiceStatus.OK, "", "", null, 0, 0, (resp.Message.Body, null));
            }
            catch (Exception ex)
            {
                // Bad dictionary entries, regex timeouts and transport failures all report
                // "Problem in retrieving File" with InvalidOrNoNetwork.
                return new ServiceResponse<(TeamsActionResponse, Error)>(ServiceStatus.InvalidOrNoNetwork, "", "Problem in retrieving File");
            }
        }

        /// <summary>
        /// Posts the caller's TeamsValidateAgentAccessRequest under the name "TeamsValidateAccess"
        /// and returns the parsed TeamsValidateAgentAccessResponse. It uses the same token handling
        /// and reply classification order as TeamAgentInvite.
        /// </summary>
        public async Task<ServiceResponse<(TeamsValidateAgentAccessResponse, Error)>> TeamsValidateAgentAccess(TeamsValidateAgentAccessRequest teamsValidateAgentAccessRequest, string deviceDensity, string deviceType, User user, string accessToken, string tenantType)
        {
            try
            {
                var webheaders = RequestHeaderCreator.GetWebApiClientHeader(tenantType);

                RequestInfo<TeamsValidateAgentAccessRequest> reqInfo = new RequestInfo<TeamsValidateAgentAccessRequest>
                {
                    Message = new RequestMessege<TeamsValidateAgentAccessRequest>
                    {
                        Header = Helpers.RequestHeaderCreator.GetRequestHeader(deviceType, deviceDensity, Guid.Empty, user.CompanyCode, user.UserCode, user.UserId),
                        Body = teamsValidateAgentAccessRequest
                    }
                };

                AuthToken authToken = new AuthToken()
                {
                    TokenType = "access_token",
                    AccessToken = accessToken
                };

                _restClient.SetCurrentAuthToken(authToken);
                ServiceResponse<string> response = await _restClient.ExecuteAsync<string, RequestInfo<TeamsValidateAgentAccessRequest>>(HttpVerb.POST, reqInfo, null, -1, -1, "", null, null, HttpParamMode.Body, AppSettings.ApiEndpoint ?? "", webheaders, null, false, false, false, null, "TeamsValidateAccess");


                if (response.StatusCode == 401 || response.StatusCode == 403)
                {
                    return new ServiceResponse<(TeamsValidateAgentAccessResponse, Error)>(ServiceStatus.InvalidOrNoNetwork, "", "TokenExpired");
                }

                if (!response.IsOK() || string.IsNullOrEmpty(response.StringData))
                {
                    // The catch returns this same text, so to the caller a transport failure and a
                    // parse failure look identical.
                    return new ServiceResponse<(TeamsValidateAgentAccessResponse, Error)>(ServiceStatus.InvalidOrNoNetwork, "", "Problem in validating agent access.Please try after sometime.");
                }

                if (response.StringData.Contains("AppVersionError"))
                {
                    return new ServiceResponse<(TeamsValidateAgentAccessResponse, Error)>(ServiceStatus.OK, "", "AppVersionError");
                }

                // Server errors come back with status OK and a null payload, so callers must check
                // the tuple's Error item before using the response.
                if (response.StringData.Contains("Error"))
                {
                    var errorData = JsonSerializer.Deserialize<ResponseInfo<Error>>(response.StringData);
                    return new ServiceResponse<(TeamsValidateAgentAccessResponse, Error)>(ServiceStatus.OK, "", "", null, 0, 0, (null, errorData.Message.Error));
                }

                var responseData = JsonSerializer.Deserialize<ResponseInfo<TeamsValidateAgentAccessResponse>>(response.StringData);
                // The payload is Message.Body of the envelope. A reply without a Message object
                // throws here and is reported through the catch.
                return new ServiceResponse<(TeamsValidateAgentAccessResponse, Error)>(ServiceStatus.OK, "", "", null, 0, 0, (responseData.Message.Body, null));

            }
            catch (Exception ex)
            {
                return new ServiceResponse<(TeamsValidateAgentAccessResponse, Error)>(ServiceStatus.InvalidOrNoNetwork, "", "Problem in validating agent access.Please try after sometime.");
            }
        }

    }
}
