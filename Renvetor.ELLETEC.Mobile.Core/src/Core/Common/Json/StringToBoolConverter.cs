using System;
using System.Text.Json;
using System.Text.Json.Serialization;

namespace Renvetor.ELLETEC.Core.Common.Json
{
    /// <summary>
    /// Reads a bool that the server may send as text ("true", "1", "yes"), as a number or as a JSON bool.
    /// </summary>
    public class StringToBoolConverter : JsonConverter<bool>
    {
        public override bool Read(ref Utf8JsonReader reader, Type typeToConvert, JsonSerializerOptions options)
        {
            switch (reader.TokenType)
            {
                case JsonTokenType.True:
                    return true;
                case JsonTokenType.False:
                case JsonTokenType.Null:
                    return false;
                case JsonTokenType.Number:
                    return reader.GetDouble() != 0;
                case JsonTokenType.String:
                    var text = reader.GetString()?.Trim();
                    if (bool.TryParse(text, out var value))
                    {
                        return value;
                    }
                    return text == "1" || string.Equals(text, "yes", StringComparison.OrdinalIgnoreCase) || string.Equals(text, "y", StringComparison.OrdinalIgnoreCase);
                default:
                    throw new JsonException($"Unexpected token {reader.TokenType} for a bool.");
            }
        }

        public override void Write(Utf8JsonWriter writer, bool value, JsonSerializerOptions options)
        {
            writer.WriteStringValue(value ? "true" : "false");
        }
    }
}
