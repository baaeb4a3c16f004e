using System.Text.Json.Serialization;

namespace PowerSnap.ViewModels.ChatBot;

/// <summary>
/// A suggested answer the bot offers as a button.
/// </summary>
public class CardAction
{
    [JsonPropertyName("type")]
    public string Type { get; set; }

    [JsonPropertyName("title")]
    public string Title { get; set; }

    [JsonPropertyName("value")]
    public object Value { get; set; }
}
