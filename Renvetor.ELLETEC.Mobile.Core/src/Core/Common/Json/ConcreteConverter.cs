using System;
using System.Text.Json;
using System.Text.Json.Serialization;

namespace Renvetor.ELLETEC.Core.Common.Json
{
    /// <summary>
    /// Reads and writes a property typed as an interface or base class through the concrete class <typeparamref name="TConcrete"/>.
    /// </summary>
    public class ConcreteConverter<TConcrete> : JsonConverterFactory
    {
        public override bool CanConvert(Type typeToConvert)
        {
            return typeToConvert.IsAssignableFrom(typeof(TConcrete));
        }

        public override JsonConverter CreateConverter(Type typeToConvert, JsonSerializerOptions options)
        {
            return (JsonConverter)Activator.CreateInstance(typeof(AsConcrete<>).MakeGenericType(typeof(TConcrete), typeToConvert));
        }

        private class AsConcrete<TDeclared> : JsonConverter<TDeclared>
        {
            public override TDeclared Read(ref Utf8JsonReader reader, Type typeToConvert, JsonSerializerOptions options)
            {
                return (TDeclared)(object)JsonSerializer.Deserialize<TConcrete>(ref reader, options);
            }

            public override void Write(Utf8JsonWriter writer, TDeclared value, JsonSerializerOptions options)
            {
                JsonSerializer.Serialize(writer, (object)value, typeof(TConcrete), options);
            }
        }
    }
}
