/*
 * Models a chat entity whose "type" is a named property and whose other JSON members all land in
 * Properties. GetAs and SetAs convert between it and typed objects by serializing one and
 * deserializing into the other.
 */
using System.Text.Json;
using System.Text.Json.Nodes;
using System.Text.Json.Serialization;

namespace PowerSnap.ViewModels.ChatBot;

public class Entity
{
    [JsonPropertyName("type")]
    public string Type { get; set; }

    [JsonExtensionData]
    public JsonObject Properties { get; set; }

    public Entity(string type = null)
    {
        Type = type;
    }

    public T GetAs<T>()
    {
        var json = JsonSerializer.Serialize(this);
        return JsonSerializer.Deserialize<T>(json);
    }

    public void SetAs<T>(T obj)
    {
        var entity = JsonSerializer.Deserialize<Entity>(JsonSerializer.Serialize(obj));
        Type = entity.Type;
        Properties = entity.Properties;
    }
}
