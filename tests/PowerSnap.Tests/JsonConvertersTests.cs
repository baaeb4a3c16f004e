using System.Text.Json;
using System.Text.Json.Serialization;
using Renvetor.ELLETEC.Core.Common.Json;
using Renvetor.ELLETEC.Core.Model;
using Renvetor.ElneLia.Mobile.Models;
using Renvetor.ElneLia.Mobile.Models.Enums;
using Renvetor.ElneLia.Mobile.Models.Models;

namespace PowerSnap.Tests;

public class JsonConvertersTests
{
    private class Flags
    {
        [JsonConverter(typeof(StringToBoolConverter))]
        public bool Text { get; set; }

        [JsonConverter(typeof(ColorConverter))]
        public Color Colour { get; set; }

        [JsonConverter(typeof(ConcreteConverter<User>))]
        public IMember Member { get; set; }
    }

    [Theory]
    [InlineData("\"true\"", true)]
    [InlineData("\"False\"", false)]
    [InlineData("\"1\"", true)]
    [InlineData("\"0\"", false)]
    [InlineData("true", true)]
    public void StringToBoolConverter_reads_text_and_json_bools(string json, bool expected)
    {
        var flags = JsonSerializer.Deserialize<Flags>($"{{\"Text\":{json}}}");

        Assert.Equal(expected, flags.Text);
    }

    [Theory]
    [InlineData("0", false)]
    [InlineData("1", true)]
    [InlineData("\"1\"", true)]
    public void IntToBoolConverter_reads_states_annual_tax_flag_and_writes_a_number(string json, bool expected)
    {
        var state = JsonSerializer.Deserialize<States>($"{{\"IsShowAnnualTax\":{json}}}");

        Assert.Equal(expected, state.IsShowAnnualTax);
        Assert.Contains($"\"IsShowAnnualTax\":{(expected ? 1 : 0)}", JsonSerializer.Serialize(state));
    }

    [Fact]
    public void ColorConverter_round_trips_a_hex_colour()
    {
        var flags = JsonSerializer.Deserialize<Flags>("{\"Colour\":\"#FF0000\"}");

        Assert.Equal(Colors.Red, flags.Colour);
        Assert.Equal(flags.Colour, JsonSerializer.Deserialize<Flags>(JsonSerializer.Serialize(flags)).Colour);
    }

    [Fact]
    public void ConcreteConverter_reads_an_interface_as_its_concrete_user()
    {
        var flags = JsonSerializer.Deserialize<Flags>("{\"Member\":{\"FirstName\":\"Ann\",\"EMail\":\"ann@example.com\"}}");

        var user = Assert.IsType<User>(flags.Member);
        Assert.Equal("Ann", user.FirstName);
        Assert.Equal("ann@example.com", user.Email);
        Assert.Contains("\"EMail\":\"ann@example.com\"", JsonSerializer.Serialize(flags));
    }

    [Fact]
    public void JsonStringEnumConverterEx_uses_enum_member_text_and_empty_for_none()
    {
        var type = JsonSerializer.Deserialize<CalculatorType>("{\"CalculationMode\":\"LE\"}");

        Assert.Equal(CalculationMode.LE, type.CalculationMode);
        Assert.Equal("\"\"", JsonSerializer.Serialize(CalculationMode.NONE));
        Assert.Equal(CalculationMode.NONE, JsonSerializer.Deserialize<CalculationMode>("\"unknown\""));
    }
}
