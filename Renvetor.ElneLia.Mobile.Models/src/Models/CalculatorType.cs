/*
 * CalculatorType, built on MemberBase, adds a calculator code, disclaimer text and a
 * CalculationMode enum that JSON reads and writes through JsonStringEnumConverterEx.
 * ChatBotConfigData is a separate holder for one key string.
 */
using Renvetor.ELLETEC.Core.Model;
using Renvetor.ElneLia.Mobile.Models.Converters;
using System.Text.Json.Serialization;
using Renvetor.ElneLia.Mobile.Models.Enums;

namespace Renvetor.ElneLia.Mobile.Models.Models
{
    public class CalculatorType : MemberBase
    {
        /// <summary>
        /// Calculator Code
        /// </summary>
        public string CalcCode { get; set; }

        /// <summary>
        /// Mode of calculation inclusive / exclusive (float)
        /// </summary>
        [JsonConverter(typeof(JsonStringEnumConverterEx<CalculationMode>))]
        public CalculationMode CalculationMode { get; set; }

        /// <summary>
        /// Disclaimer
        /// </summary>
        public string DisclaimerText { get; set; }
    }
    public class ChatBotConfigData
    {
        public string ChatBotKey { get; set; }
    }
}
