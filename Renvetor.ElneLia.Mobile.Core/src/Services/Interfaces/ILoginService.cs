/*
 * Declares login-related calls: resolving a user's tenant type, revoking a tenant, refreshing an
 * access token and reading the user's SMS factor.
 */
namespace  Renvetor.ElneLia.Mobile.Core.Services.Interfaces
{
    using Renvetor.ELLETEC.RestClient.Models;
    using Renvetor.ElneLia.Mobile.Core.Services.Response;
    using Renvetor.ElneLia.Mobile.Models;
    using Renvetor.ElneLia.Mobile.Models.Models;

    public interface ILoginService
    {
        Task<ServiceResponse<(TenantTypeResponse tenantTypeResponse, Error error)>> GetTenantType(User user, string deviceDensity, string deviceType, string userCode, string userId, string companyCode);

        /// <summary>
        /// Returns void, so callers cannot await it or observe its outcome.
        /// </summary>
        void RevokeExistingTenant(TenantDetails tenantDetails, string authInfo);

        /// <summary>
        /// Takes the tenant details and a refresh token, and returns the new access token string
        /// paired with an Error.
        /// </summary>
        Task<ServiceResponse<(string accessToken, Error error)>> RefreshAccessToken(TenantDetails tenantDetails, string refreshToken);

        Task<ServiceResponse<(UserSmsFactorResponse userSmsFactor, Error error)>> GetUserSmsFactor(User user, string deviceDensity, string deviceType, string userCode, string userId, string companyCode);
    }
}
