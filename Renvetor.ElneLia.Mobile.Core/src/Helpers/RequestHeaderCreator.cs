using System;
using System.Collections.Generic;
using Renvetor.ELLETEC.RestClient.Models;

namespace Renvetor.ElneLia.Mobile.Core.Helpers
{
    /// <summary>
    /// Builds the message header of a request and the extra HTTP headers of a web API call.
    /// </summary>
    public static class RequestHeaderCreator
    {
        public static RequestHeader GetRequestHeader(string deviceType, string deviceDensity, Guid companyGuid, string companyCode = null, string userCode = null, string userId = null)
        {
            return new RequestHeader
            {
                DeviceType = deviceType,
                DeviceDensity = deviceDensity,
                CompanyGUID = companyGuid,
                CompanyCode = companyCode,
                UserCode = userCode,
                UserId = userId
            };
        }

        /// <summary>
        /// HTTP headers of a web API call: the tenant type, when one is given, as <c>TenantType</c>.
        /// </summary>
        public static Dictionary<string, string> GetWebApiClientHeader(string tenantType = null)
        {
            var headers = new Dictionary<string, string>();
            if (!string.IsNullOrEmpty(tenantType))
            {
                headers["TenantType"] = tenantType;
            }
            return headers;
        }
    }
}
