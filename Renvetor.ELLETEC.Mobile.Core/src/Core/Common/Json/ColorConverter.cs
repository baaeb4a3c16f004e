using System;
using System.Text.Json;
using System.Text.Json.Serialization;
using Microsoft.Maui.Graphics;

namespace Renvetor.ELLETEC.Core.Common.Json
{
    /// <summary>
    /// Reads a MAUI Color from its text ("#RRGGBB", "#AARRGGBB" or a colour name) and writes it as "#AARRGGBB".
    /// </summary>
    public class ColorConverter : JsonConverter<Color>
    {
        public override Color Read(ref Utf8JsonReader reader, Type typeToConvert, JsonSerializerOptions options)
        {
            if (reader.TokenType == JsonTokenType.Null)
            {
                return null;
            }
            if (reader.TokenType != JsonTokenType.String)
            {
                throw new JsonException($"Unexpected token {reader.TokenType} for a colour.");
            }
            var text = reader.GetString();
            if (string.IsNullOrWhiteSpace(text))
            {
                return null;
            }
            return Color.TryParse(text.Trim(), out var color) ? color : throw new JsonException($"'{text}' is not a colour.");
        }

        public override void Write(Utf8JsonWriter writer, Color value, JsonSerializerOptions options)
        {
            if (value == null)
            {
                writer.WriteNullValue();
                return;
            }
            writer.WriteStringValue(value.ToArgbHex(true));
        }
    }
}
