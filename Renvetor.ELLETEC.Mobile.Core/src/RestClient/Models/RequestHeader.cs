using System;

namespace Renvetor.ELLETEC.RestClient.Models
{
    /// <summary>
    /// The "Header" part of a request message: who calls, from which device, for which company.
    /// </summary>
    public class RequestHeader
    {
        public string DeviceType { get; set; }

        public string DeviceDensity { get; set; }

        public Guid CompanyGUID { get; set; }

        public string CompanyCode { get; set; }

        public string UserCode { get; set; }

        public string UserId { get; set; }
    }
}
