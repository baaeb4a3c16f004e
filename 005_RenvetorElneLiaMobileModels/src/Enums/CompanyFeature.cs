using System.Text.Json.Serialization;

namespace Renvetor.ElneLia.Mobile.Models.Enums
{
    /// <summary>
    /// Serialized by name, so renaming a member changes the JSON text.
    /// </summary>
    [JsonConverter(typeof(JsonStringEnumConverter))]
    public enum CompanyFeature
    {
        Quotes,
        Files,
        Both
    }
}
