using System.Text.Json.Serialization;

namespace Renvetor.ElneLia.Mobile.Models.Models
{
    /// <summary>
    /// Class containing Error Codes
    /// </summary>
    public class Error
    {
        /// <summary>
        /// Error Code
        /// </summary>
        [JsonPropertyName("ErrorCode")]
        public string ErrorCode { get; set; }

        /// <summary>
        /// Error Description
        /// </summary>
        [JsonPropertyName("ErrorDescription")]
        public string ErrorDescription { get; set; }
        /// <summary>
        /// Hidden Buttons On Error popup
        /// </summary>
        [JsonPropertyName("HiddenButtons")]
        public string HiddenButtons { get; set; }
    }
}
