/*
 * One state entry with a name, a code and an annual-tax flag.
 */
using Renvetor.ELLETEC.Core.Common.Json;
using System.Text.Json.Serialization;

namespace Renvetor.ElneLia.Mobile.Models.Models
{
    public class States
    {
        public string StateName { get; set; }
        public string StateCode { get; set; }
        /// <summary>
        /// Read and written through IntToBoolConverter, not the default bool handling.
        /// </summary>
        [JsonConverter(typeof(IntToBoolConverter))]
        public bool IsShowAnnualTax { get; set; }
    }
}
