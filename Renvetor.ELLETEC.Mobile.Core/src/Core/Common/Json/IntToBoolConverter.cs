using System;
using System.Text.Json;
using System.Text.Json.Serialization;

namespace Renvetor.ELLETEC.Core.Common.Json
{
    /// <summary>
    /// Reads a bool sent as 0 or 1 (a number or its text), and writes it back as 0 or 1.
    /// </summary>
    public class IntToBoolConverter : JsonConverter<bool>
    {
        public override bool Read(ref Utf8JsonReader reader, Type typeToConvert, JsonSerializerOptions options)
        {
            switch (reader.TokenType)
            {
                case JsonTokenType.Number:
                    return reader.GetInt64() != 0;
                case JsonTokenType.String:
                    var text = reader.GetString()?.Trim();
                    if (long.TryParse(text, out var number))
                    {
                        return number != 0;
                    }
                    return bool.TryParse(text, out var flag) && flag;
                case JsonTokenType.True:
                    return true;
                case JsonTokenType.False:
                case JsonTokenType.Null:
                    return false;
                default:
                    throw new JsonException($"Unexpected token {reader.TokenType} for a bool.");
            }
        }

        public override void Write(Utf8JsonWriter writer, bool value, JsonSerializerOptions options)
        {
            writer.WriteNumberValue(value ? 1 : 0);
        }
    }
}
