using System;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.Serialization;
using System.Text.Json;
using System.Text.Json.Serialization;

namespace Renvetor.ElneLia.Mobile.Models.Converters
{
    /// <summary>
    /// Reads and writes an enum by the text of its [EnumMember(Value)] attribute, falling back to the member's name.
    /// </summary>
    public class JsonStringEnumConverterEx<TEnum> : JsonConverter<TEnum> where TEnum : struct, Enum
    {
        private readonly Dictionary<TEnum, string> _enumToText = new Dictionary<TEnum, string>();
        private readonly Dictionary<string, TEnum> _textToEnum = new Dictionary<string, TEnum>(StringComparer.OrdinalIgnoreCase);

        public JsonStringEnumConverterEx()
        {
            foreach (var field in typeof(TEnum).GetFields(BindingFlags.Public | BindingFlags.Static))
            {
                var value = (TEnum)field.GetValue(null);
                var text = field.GetCustomAttribute<EnumMemberAttribute>()?.Value ?? field.Name;
                _enumToText[value] = text;
                _textToEnum[text] = value;
                _textToEnum.TryAdd(field.Name, value);
            }
        }

        public override TEnum Read(ref Utf8JsonReader reader, Type typeToConvert, JsonSerializerOptions options)
        {
            if (reader.TokenType == JsonTokenType.Number)
            {
                return (TEnum)Enum.ToObject(typeof(TEnum), reader.GetInt32());
            }
            var text = reader.TokenType == JsonTokenType.Null ? string.Empty : reader.GetString() ?? string.Empty;
            return _textToEnum.TryGetValue(text, out var value) ? value : default;
        }

        public override void Write(Utf8JsonWriter writer, TEnum value, JsonSerializerOptions options)
        {
            writer.WriteStringValue(_enumToText.TryGetValue(value, out var text) ? text : value.ToString());
        }
    }
}
