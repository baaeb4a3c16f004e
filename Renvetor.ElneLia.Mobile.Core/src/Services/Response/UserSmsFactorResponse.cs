/*
 * Wraps the user's factor under the JSON key UserFactor, which JsonPropertyName pins.
 */
using System.Text.Json.Serialization;
using Renvetor.ElneLia.Mobile.Models.Models;

namespace Renvetor.ElneLia.Mobile.Core.Services.Response;

public class UserSmsFactorResponse
{
    [JsonPropertyName("UserFactor")]
    public UserFactor UserFactor  { get; set; }
}
