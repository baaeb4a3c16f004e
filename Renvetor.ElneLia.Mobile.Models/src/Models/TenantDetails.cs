/*
 * Groups a tenant's TenantType with its ClientId, OrgUri and AuthorizationServerId, all as
 * strings.
 */
namespace Renvetor.ElneLia.Mobile.Models.Models
{
    public class TenantDetails
    {
        public string TenantType { get; set; }
        public string ClientId { get; set; }
        public string OrgUri { get; set; }
        public string AuthorizationServerId { get; set; }
    }
}
