/*
 * Data carried in calculator mail bodies. MailInputErrorDetails gathers the entered fields, the
 * user, the server's error response and the mail text, while InputData and InputDataError each
 * wrap one details object under InputObject.
 */
using Renvetor.ElneLia.Mobile.Core.Services.Response;
using Renvetor.ElneLia.Mobile.Models.Models;
using System.Text.Json.Serialization;

namespace Renvetor.ElneLia.Mobile.Core.Services.Request;

public class MailInputErrorDetails
{
    public List<InputDataReq> Fields { get; set; }

    public string CalculatorName { get; set; }

    public UserInfoForEmail UserData { get; set; }

    /// <summary>
    /// The error is wrapped in ResponseInfo, so in JSON it sits under Message and then under Body
    /// or Error.
    /// </summary>
    public ResponseInfo<Error> OutputObject { get; set; }

    public string PropertyAddress { get; set; }

    public string Body { get; set; }

    public string Email { get; set; }

    public string CompanyName { get; set; }

    public string DefaultSub { get; set; }

    public string Subject { get; set; }
}

/// <summary>
/// User fields for mail; the JsonPropertyName attributes fix the JSON names, so Email is read and
/// written as EMail and IsCCEmail as CC.
/// </summary>
public class UserInfoForEmail
{
    public string FirstName { get; set; }

    public string LastName { get; set; }

    [JsonPropertyName("EMail")]
    public string Email { get; set; }

    /// <summary>
    /// Holds the CC value as a string rather than a bool.
    /// </summary>
    [JsonPropertyName("CC")]
    public string IsCCEmail { get; set; }

    [JsonPropertyName("CompanyName")]
    public string CompanyName { get; set; }

    [JsonPropertyName("Company")]
    public string Company { get; set; }

    [JsonPropertyName("Phone")]
    public string Phone { get; set; }
}

public class InputData
{
    public MailInputDetails InputObject { get; set; }
}

public class InputDataError
{
    public MailInputErrorDetails InputObject { get; set; }
}
