using System.Text.Json.Serialization;

namespace PowerSnap.ViewModels.ChatBot;

/// <summary>
/// The sender of an activity.
/// </summary>
public class ChannelAccount
{
    [JsonPropertyName("id")]
    public string Id { get; set; }

    [JsonPropertyName("name")]
    public string Name { get; set; }

    public ChannelAccount(string name = null, string id = null)
    {
        Name = name;
        Id = id;
    }
}
