using Renvetor.ElneLia.Mobile.Models.Converters;
using System.Runtime.Serialization;
using System.Text.Json.Serialization;
using System;
namespace Renvetor.ElneLia.Mobile.Models.Enums
{
    /// <summary>
    /// Enum to know whether the calculator type is GFE
    /// Or LE
    /// </summary>
    [System.Text.Json.Serialization.JsonConverter(typeof(JsonStringEnumConverterEx<CalculationMode>))]
    [DataContract]
    public enum CalculationMode
    {
        /// <summary>
        /// Member order fixes the numeric values; NONE is 0, so an unset CalculationMode reads as
        /// NONE.
        /// </summary>
        [EnumMember(Value = "")] NONE,
        [EnumMember(Value = "GFE")] GFE,
        [EnumMember(Value = "LE")] LE
    }
}
