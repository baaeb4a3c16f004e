using System.Collections.Generic;
using System.Text.Json.Serialization;

namespace PowerSnap.ViewModels.ChatBot;

/// <summary>
/// One activity of a bot conversation: a message from the bot or the user, with its suggested answers.
/// </summary>
public class Activity
{
    [JsonPropertyName("type")]
    public string Type { get; set; }

    [JsonPropertyName("id")]
    public string Id { get; set; }

    [JsonPropertyName("from")]
    public ChannelAccount From { get; set; }

    [JsonPropertyName("text")]
    public string Text { get; set; }

    [JsonPropertyName("value")]
    public object Value { get; set; }

    [JsonPropertyName("suggestedActions")]
    public SuggestedActions SuggestedActions { get; set; }

    [JsonPropertyName("entities")]
    public IList<Entity> Entities { get; set; }
}
