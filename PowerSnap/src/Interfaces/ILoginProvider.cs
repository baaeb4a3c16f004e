using Renvetor.ElneLia.Mobile.Core.Services.Response;
using Renvetor.ElneLia.Mobile.Models;

namespace PowerSnap.Interfaces
{
    /// <summary>
    /// Signs a user in with the tenant's identity provider (Platforms/LoginProvider).
    /// </summary>
    public interface ILoginProvider
    {
        Task<AuthInfo> LoginAsync(string email, TenantTypeResponse tenantTypeResponse);
    }
}
