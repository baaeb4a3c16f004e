using System.Text.Json;
using Renvetor.ElneLia.Mobile.Core.Helpers;

namespace PowerSnap.Tests.Core;

/// <summary>
/// How the services pick a service error out of an answer body.
/// </summary>
public class ErrorResponseTests
{
    [Fact]
    public void Resource_loader_unwraps_an_escaped_error_object_and_reads_its_code_and_description()
    {
        string escaped = "{\\\"Message\\\":{\\\"Error\\\":\"{\\\"ErrorCode\\\":\\\"E42\\\",\\\"ErrorDescription\\\":\\\"No such user\\\"}\"}}";

        var (json, code, description) = ResourceLoader.CheckErrorResponse(escaped);

        Assert.Equal("E42", code);
        Assert.Equal("No such user", description);
        using var document = JsonDocument.Parse(json);
        Assert.Equal("E42", document.RootElement.GetProperty("Message").GetProperty("Error").GetProperty("ErrorCode").GetString());

        var (_, noCode, noDescription) = ResourceLoader.CheckErrorResponse("{\"Message\":{\"Body\":{\"Id\":1}}}");
        Assert.Equal(string.Empty, noCode);
        Assert.Equal(string.Empty, noDescription);

        Assert.ThrowsAny<JsonException>(() => ResourceLoader.CheckErrorResponse("not json"));
    }

    [Fact]
    public void Mail_answers_are_errors_only_when_their_error_has_an_error_code()
    {
        var (_, code, description) = CalculatorDataParser.CheckErrorResponse("{\"Message\":{\"Error\":{\"errorCode\":\"M1\",\"errorDescription\":\"Mailbox full\"}}}");
        Assert.Equal("M1", code);
        Assert.Equal("Mailbox full", description);

        Assert.Equal(string.Empty, CalculatorDataParser.CheckErrorResponse("{\"Message\":{\"Body\":\"sent\",\"Error\":null}}").Item2);
        Assert.Equal(string.Empty, CalculatorDataParser.CheckErrorResponse("{\"Message\":{\"Error\":{\"errorCode\":null}}}").Item2);
        Assert.Equal(string.Empty, CalculatorDataParser.CheckErrorResponse("sent").Item2);
    }
}
