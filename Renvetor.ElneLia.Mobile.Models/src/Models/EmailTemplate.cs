using Renvetor.ELLETEC.Core.Model;
using Renvetor.ElneLia.Mobile.Models.Converters;
using Renvetor.ElneLia.Mobile.Models.Enums;
using System.Text.Json.Serialization;

namespace Renvetor.ElneLia.Mobile.Models.Models
{
    /// <summary>
    /// Model is used to Email Templates.
    /// </summary>
    public class EmailTemplate : MemberBase
    {
        /// <summary>
        /// Enum Value
        /// </summary>
        [JsonPropertyName("Code")]
        [JsonConverter(typeof(JsonStringEnumConverterEx<EmailTemplateCode>))]
        public EmailTemplateCode Code { get; set; }

        /// <summary>
        /// Subject to Email Attachment
        /// </summary>
        public string Subject { get; set; }
    }
}
