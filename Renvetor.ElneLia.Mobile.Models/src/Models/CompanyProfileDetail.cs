using System.Text.Json.Serialization;

namespace Renvetor.ElneLia.Mobile.Models.Models
{
    /// <summary>
    /// The company's profile settings for the dashboard: whether its floating action button shows.
    /// </summary>
    public class CompanyProfileDetail
    {
        public bool ShowFloatingActionButton { get; set; }

        /// <summary>True when the company sent no profile settings.</summary>
        [JsonIgnore]
        public bool IsEmpty => !ShowFloatingActionButton;
    }
}
