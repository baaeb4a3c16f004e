/*
 * CommonDictionary binds lowercase JSON names to a key, a value and two flags. CalculatorConfigs
 * gathers per-calculator settings: a list of codes, OutputFieldValue mappings from calculator code
 * to display field key, and one ColSpan. That ColSpan lists CompanyEmailConfig entries, each with
 * a filter-key format and HeaderEmail headers.
 */
using System.Text.Json.Serialization;

namespace Renvetor.ElneLia.Mobile.Models.Models
{
    public class CommonDictionary
    {
        [JsonPropertyName("key")]
        public string Key { get; set; }
        [JsonPropertyName("value")]
        public string Value { get; set; }

        [JsonPropertyName("isMandatory")]
        public bool IsMandatory { get; set; }

        [JsonPropertyName("showInOutput")]
        public bool ShowInOutput { get; set; }
        /// <summary>
        /// Has no JsonPropertyName, so Title binds under the serializer's default naming, unlike
        /// the four lowercase names above.
        /// </summary>
        public string Title { get; set; }
    }

    public class CalculatorConfigs
    {
        public System.Collections.Generic.List<string> ShowCommissionPage { get; set; }
        public System.Collections.Generic.List<OutputFieldValue> ShowOutputInQuoteCard { get; set; }
        public ColSpan ColSpan { get; set; }
    }

    public class OutputFieldValue
    {
        public string CalculatorCode { get; set; }
        public string DisplayFieldKey { get; set; }
    }

    public class ColSpan
    {
        public string CalculatorCode { get; set; }
        public System.Collections.Generic.List<CompanyEmailConfig> Company { get; set; }
    }

    public class CompanyEmailConfig
    {
        public string CompanyCode { get; set; }
        public string FilterKeyFormat { get; set; }
        public System.Collections.Generic.List<HeaderEmail> Header { get; set; }
    }
}
