/*
 * Tenant response in which TenantTypeInfo binds to the JSON key TenantDetails; the two user flags
 * are strings, not bools.
 */
using System.Text.Json.Serialization;
using Renvetor.ElneLia.Mobile.Models.Models;

namespace Renvetor.ElneLia.Mobile.Core.Services.Response;

public class TenantTypeResponse
{
    [JsonPropertyName("TenantDetails")]
    public TenantDetails TenantTypeInfo  { get; set; }

    public string UserCreated { get; set; }

    public string UserReActivated { get; set; }
}
