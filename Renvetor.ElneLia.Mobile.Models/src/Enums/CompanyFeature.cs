using System.Text.Json.Serialization;

namespace Renvetor.ElneLia.Mobile.Models.Enums
{
    /// <summary>
    /// Serialized by name, so renaming a member changes the JSON text.
    /// The pages name the three tab layouts in several ways: a quotes-only company (Quotes) is also Quote, Hide
    /// (the files are hidden) and TabRight; a files-only company (Files) is TabNone; a company with both tabs (Both)
    /// is Show and TabLeft. The other members are kinds of company, and FilesScreen is sent when the files show.
    /// </summary>
    [JsonConverter(typeof(JsonStringEnumConverter))]
    public enum CompanyFeature
    {
        Quotes,
        Files,
        Both,
        Quote = Quotes,
        Hide = Quotes,
        TabRight = Quotes,
        TabNone = Files,
        Show = Both,
        TabLeft = Both,
        Static = 3,
        Path,
        Newco,
        STANDARD,
        ELLETECAgentQuotePro,
        ELLETECAgentTools,
        ELLETECAgentFiles,
        FilesScreen
    }
}
