/*
 * Commission entry built on MemberBase. Its enum type code is bound to the JSON member
 * CommisionTypeCode rather than TypeCode and is converted by JsonStringEnumConverterEx; the value
 * and name stay strings.
 */
using Renvetor.ELLETEC.Core.Model;
using Renvetor.ElneLia.Mobile.Models.Converters;
using System.Text.Json.Serialization;
using Renvetor.ElneLia.Mobile.Models.Enums;

namespace Renvetor.ElneLia.Mobile.Models.Models
{
    public class Commision : MemberBase
    {
        [JsonPropertyName("CommisionTypeCode")]
        [JsonConverter(typeof(JsonStringEnumConverterEx<CommisionTypeCode>))]
        public CommisionTypeCode TypeCode { get; set; }
        public string CommisionValue { get; set; }
        public string CommisionName { get; set; }
    }
}
